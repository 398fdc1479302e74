using System;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DraviBex.UI
{
    /// <summary>
    /// What a generic message box says and does: one button, or two when B has a label.
    /// </summary>
    public class GenericMessageBoxDef
    {
        public string Caption;
        public string Description;
        public string ButtonALabel;
        public Action ButtonAAction;
        public string ButtonBLabel;
        public Action ButtonBAction;
        /// <summary>A two-button box closes itself when a button is pressed (a one-button box always does).</summary>
        public bool AutoHide;
    }

    /// <summary>
    /// A message box over everything else, with one or two buttons.
    /// </summary>
    public class GenericMessageBoxScreen : MonoBehaviour
    {
        public Text Caption;
        public Text Description;
        public Button ButtonA;
        public Text ButtonALabel;
        public Button ButtonB;
        public Text ButtonBLabel;

        private GenericMessageBoxDef _def;

        public static GenericMessageBoxScreen Show(GenericMessageBoxDef def)
        {
            GenericMessageBoxScreen screen = ContainerHolder.Container.Resolve<Gui>().Show<GenericMessageBoxScreen>(GuiScreenType.Overlay, false);
            screen._def = def;
            screen.Caption.text = def.Caption;
            screen.Description.text = def.Description;
            screen.ButtonALabel.text = def.ButtonALabel;
            screen.ButtonA.onClick.AddListener(() => screen.Pressed(def.ButtonAAction));
            bool twoButtons = !string.IsNullOrEmpty(def.ButtonBLabel);
            screen.ButtonB.gameObject.SetActive(twoButtons);
            if (twoButtons)
            {
                screen.ButtonBLabel.text = def.ButtonBLabel;
                screen.ButtonB.onClick.AddListener(() => screen.Pressed(def.ButtonBAction));
            }
            return screen;
        }

        private void Pressed(Action action)
        {
            if (_def.AutoHide || string.IsNullOrEmpty(_def.ButtonBLabel))
            {
                ContainerHolder.Container.Resolve<Gui>().Close(gameObject);
            }
            if (action != null)
            {
                action();
            }
        }
    }
}
