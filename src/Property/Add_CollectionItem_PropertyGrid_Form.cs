/*
 * Shows a new collection item in a PropertyGrid that edits the object directly, with OK and Cancel
 * buttons in a panel along the bottom. Cancel closes the dialog with DialogResult.Cancel and no
 * check. OK sets DialogResult.OK itself, and only after refusing a duplicate culture alias;
 * SelectedObject then hands back the edited item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// 新建集合元素对话框：a PropertyGrid showing the new item, with OK and Cancel. aliases is the
    /// Aliases collection the item will join; a new alias whose culture already has an alias there
    /// is refused on OK.
    /// </summary>
    public class Add_CollectionItem_PropertyGrid_Form : Form
    {
        private PropertyGrid propertyGrid;
        private Button okButton;
        private Button cancelButton;
        private object aliases;

        public Add_CollectionItem_PropertyGrid_Form(object item, object aliases)
        {
            this.aliases = aliases;

            this.propertyGrid = new PropertyGrid();
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.SelectedObject = item;

            this.okButton = new Button();
            this.okButton.Text = "OK";
            this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // Anchored top-right in the 320-wide panel, the two buttons keep their distance from
            // the right edge when the dialog is resized.
            this.okButton.Location = new Point(152, 8);
            this.okButton.Click += new EventHandler(this.okButton_Click);

            this.cancelButton = new Button();
            this.cancelButton.Text = StringInformationRes.Cancel.Trim();
            this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cancelButton.Location = new Point(236, 8);
            // The OK button gets no DialogResult of its own, so neither it nor Enter (as
            // AcceptButton) closes the form until okButton_Click passes the check.
            this.cancelButton.DialogResult = DialogResult.Cancel;

            Panel buttonPanel = new Panel();
            buttonPanel.Size = new Size(320, 40);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Controls.Add(this.okButton);
            buttonPanel.Controls.Add(this.cancelButton);

            this.Text = StringInformationRes.NewItems;
            this.ClientSize = new Size(320, 360);
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            // The grid is added before the panel so that docking gives the bottom panel its strip
            // first and the Fill grid only the space above it.
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(buttonPanel);
        }

        /// <summary>
        /// 编辑后的元素
        /// </summary>
        public object SelectedObject
        {
            get { return this.propertyGrid.SelectedObject; }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            PSPropertyAlias alias = this.propertyGrid.SelectedObject as PSPropertyAlias;
            PSPropertyAliasCollection collection = this.aliases as PSPropertyAliasCollection;
            // When the item is not a PSPropertyAlias or aliases is not a
            // PSPropertyAliasCollection, the check is skipped and OK always closes the dialog.
            if (alias != null && collection != null && collection[alias.CultureCode] != null)
            {
                MessageBox.Show(this, StringInformationRes.ExistWithTheCode, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
