/*
 * Product that adds three continue moves to the running puzzle. Outside a puzzle, Apply only logs
 * an error and grants nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Purchasing {
    public class ExtraMovesProduct : Product {
        public ExtraMovesProduct(string id, string name, Dictionary<Currency, int> prices)
        : base (id, name, false, prices) { }

        public override void Apply() {
            if(Puzzle.Instance) {
                Puzzle.Instance.AddMovesContinue(3);
            }
            else {
                Debug.LogError("Moves can only be added in the game");
            }
        }

        public override GameObject SuccessPopupImage() {
            return LoadSuccessImage("MoreMoves");
        }
    }
}
