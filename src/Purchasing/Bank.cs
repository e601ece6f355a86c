/*
 * Keeps the player's gold in WalletController.Currency and notifies listeners after each change
 * made here. DebitBalance refuses a debit that would go negative: with 50 gold, debiting 80
 * returns false and changes nothing, while debiting 30 leaves 20.
 */
using System;
using ParseModule;
using ParseModule.ServerData;
using ParseModule.LocalData;


// Bank handles the player's gold balance



namespace Purchasing
{
    public static class Bank
    {
        public static event Action<int> OnGoldUpdated;
        public static int Gold
        {
            get { return WalletController.Currency; }
            private set { WalletController.Currency = value; }
        }

        public static bool DebitBalance(int amount)
        {
            if (Gold - amount < 0) 
                return false;

            Gold -= amount;
            if (OnGoldUpdated != null) OnGoldUpdated(Gold);
            return true;
        }

        public static void CreditBalance(int amount)
        {
            Gold += amount;
            if (OnGoldUpdated != null) OnGoldUpdated(Gold);
        }
    }
}
