/*
 * Switches between named UI panels. Awake indexes the panels by GameObject name, and ChangeMenu
 * shows the matching panel and hides the rest. The title text holds the shown name, which
 * RefreshMenu uses to find that panel again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Generator
{
    public class GeneratorUI : MonoBehaviour
    {

        public GameObject[] panels;
        public static GeneratorUI instance;

        private Dictionary<string, GameObject> panelRegister;
        public Text title;
        void Awake()
        {
            instance = this;
            panelRegister = new Dictionary<string, GameObject>();
            for (int i = 0; i < panels.Length; i++)
            {
                // Dictionary.Add throws if two panels share a name.
                panelRegister.Add(panels[i].name, panels[i]);
            }
        }

        public void ChangeMenu(string menu)
        {
            ChangePanel(menu);
        }

        public void RefreshMenu()
        {
            // Deactivating then reactivating reruns the panel's OnDisable and OnEnable, so the
            // title must hold a registered name.
            panelRegister[title.text].SetActive(false);
            panelRegister[title.text].SetActive(true);
        }
        void ChangePanel(string panel)
        {
            foreach (KeyValuePair<string, GameObject> entry in panelRegister)
            {
                if (entry.Key == panel)
                {
                    title.text = entry.Key;
                    entry.Value.SetActive(true);
                }
                else
                {
                    entry.Value.SetActive(false);
                }
            }
        }
    }
}
