/*
 * Hosts an ExpTreeLib.ExpTree folder view that fills the control, and re-raises the tree's click
 * and node-selection events as MyClick and MyAfterSelect. When nothing is subscribed, an event is
 * dropped.
 */
using ExpTreeLib;
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace GreatPlayer.Models
{
    public partial class ExpTreeコントロール : UserControl
    {
        public delegate void MyClickHandler(object sender, EventArgs e);

        [Browsable(true)]
        public event MyClickHandler MyClick;

        public delegate void MyAfterSelectHandler(string SelPath, CShItem Item);

        [Browsable(true)]
        public event MyAfterSelectHandler MyAfterSelect;

        public ExpTreeコントロール()
        {
            InitializeComponent();
        }

        private void ExpTreeView_Click(object sender, EventArgs e)
        {
            if (MyClick != null)
            {
                MyClick(sender, e);
            }
        }

        /// <summary>
        /// Passes on the selected path and shell item unchanged.
        /// </summary>
        private void ExpTreeView_ExpTreeNodeSelected(string SelPath, CShItem Item)
        {
            if (MyAfterSelect != null)
            {
                MyAfterSelect(SelPath, Item);
            }
        }
    }
}
