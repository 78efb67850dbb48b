// Replacement of outside code: the Kender.uGUI combo box (the amount selector), written from the
// game's calls. It keeps its items and selection; the host picks an index through SelectedIndex.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kender.uGUI
{
    public class ComboBoxItem
    {
        public string Caption;

        public ComboBoxItem(string caption)
        {
            Caption = caption;
        }
    }

    public class ComboBox : MonoBehaviour
    {
        readonly List<ComboBoxItem> items = new List<ComboBoxItem>();
        int selectedIndex;

        /// <summary>Called with the index each time SelectedIndex is set.</summary>
        public Action<int> OnItemSelected { get; set; }

        public int ItemsToDisplay { get; set; }

        public void AddItems(params ComboBoxItem[] newItems)
        {
            items.AddRange(newItems);
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                if (OnItemSelected != null) OnItemSelected(value);
            }
        }
    }
}
