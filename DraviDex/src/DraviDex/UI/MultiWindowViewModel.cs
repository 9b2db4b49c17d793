/*
 * Hosts a tabbed window, opened under the same "Gear" name that Awake attaches this view model
 * with, whose tabs are three checkboxes. OpenTab opens that window and then checks the checkbox
 * for the requested tab. Awake registers OpenTab as the "OpenTab" procedure on this view model and
 * on DataContext.Single, so either context can call it.
 */
namespace DraviDex.UI
{
    using VALTANIX;
    using System;
    using UnityEngine;
    using UniBinding;
    using BRARIMEX.Reactive;

    public class MultiWindowViewModel : ViewModel
    {
        public enum WindowTab
        {
            None, 
            Market, 
            Weapons, 
            Skins
        }

        public UICheckbox marketTab;
        public UICheckbox weaponsTab;
        public UICheckbox skinsTab;
        

        public MultiWindowViewModel()
        {

        }
  
        public override void Awake()
        {
            base.Awake();

            MonoContext.Attach("Gear", this);

            this.SetProcedure("OpenTab", new Action<WindowTab>(OpenTab));
            DataContext.Single.SetProcedure("OpenTab", new Action<WindowTab>(OpenTab));
        }

        public void OpenMarket()
        {
            OpenTab(WindowTab.Market);
        }

        public void OpenTab(WindowTab tab)
        {
            UIWindow.OpenWindow("Gear");

            // WindowTab.None and any unlisted value map to null, so the window still opens but no
            // tab is changed.
            var checkbox = GetCheckbox(tab);
            if (checkbox != null)
            {
                checkbox.isChecked = true;
            }
        }

        UICheckbox GetCheckbox(WindowTab tab)
        {
            switch(tab)
            {
                case WindowTab.Market:
                    return marketTab;
                case WindowTab.Weapons:
                    return weaponsTab;
                case WindowTab.Skins:
                    return skinsTab;
                default:
                    break;
            }
            return null;
        }
    }
}
