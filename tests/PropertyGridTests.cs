/*
 * Shows the site's property templates in a PropertyGrid with the UI culture switched, then reads
 * labels, values, converters and editors back through grid items. Show and Child find items by
 * label path, and Fields asks an item's converter for the order of its fields. Editing acts as
 * both the descriptor context and the editor service, so a UITypeEditor's dialog or drop-down
 * control is handed to a callback that plays the user and must close it. The tests edit a live
 * template, serialize it and read it back, and check how an inherited template treats its
 * ancestors' properties.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DormeMex.ClientLibrary.Property;
using DormeMex.Common;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    /// <summary>A program that edits the site's property templates in a PropertyGrid (run under Xvfb).</summary>
    public class PropertyGridTests : IClassFixture<ServerFixture>, IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the culture in use
        /// before the switch, and Dispose restores it.
        /// </summary>
        private readonly CultureInfo _culture = PSLocalizedHelper.UICultureInfo;
        private readonly Form _form = new Form();
        private readonly PropertyGrid _grid = new PropertyGrid { Dock = DockStyle.Fill, PropertySort = PropertySort.NoSort };

        public PropertyGridTests(ServerFixture server)
        {
            server.LogOn();
            PSLocalizedHelper.UICultureInfo = new CultureInfo("zh-CN");
            _form.Controls.Add(_grid);
            _form.Show();
        }

        public void Dispose()
        {
            _form.Dispose();
            PSLocalizedHelper.UICultureInfo = _culture;
        }

        private GridItem Show(object value)
        {
            _grid.SelectedObject = value;
            _grid.ExpandAllGridItems();
            // SelectedGridItem is whichever item the grid happened to select, so the loop climbs
            // to the root before callers search by label.
            GridItem root = _grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            return root;
        }

        private static GridItem Child(GridItem item, params string[] labels)
        {
            // Single throws when a label matches no child or more than one, so a missing or
            // repeated label fails the test.
            foreach (string label in labels) item = item.GridItems.Cast<GridItem>().Single(g => g.Label == label);
            return item;
        }

        /// <summary>The fields in the order the item's converter hands them to the grid.</summary>
        private static string[] Fields(GridItem item)
        {
            // The grid item is cast to the context the converter expects. The order returned is
            // the converter's, not necessarily the grid's display order.
            return item.PropertyDescriptor.Converter.GetProperties((ITypeDescriptorContext)item, item.Value)
                .Cast<PropertyDescriptor>().Select(p => p.DisplayName).ToArray();
        }

        [Fact]
        public void GridListsCategoriesAndLocalizedFieldsInSortOrder()
        {
            GridItem text = Child(Show(PSPropertyTempLates.PropertyTempLates["PSItem.PSFile.TXT"]), "Categorys", "Text");
            GridItem encoding = Child(text, "属性集合", "Encoding");

            // The labels are the localized names of the switched culture, and a category shows
            // three fields.
            Assert.Equal(new[] { "属性类别名称", "类别别名", "属性集合" }, Fields(text));
            Assert.Equal(new[] { "属性名称", "属性类型", "可被检索" }, Fields(encoding).Take(3));
            // Skip(4) leaves out the fourth field, which is not checked.
            Assert.Equal(new[] { "可读权限", "可写权限", "属性默认值", "属性约束", "属性别名" }, Fields(encoding).Skip(4));
            Assert.Equal("Encoding", Child(encoding, "属性名称").Value);
            GridItem type = Child(encoding, "属性类型");
            Assert.Equal("属性类型", type.PropertyDescriptor.Description);
            // The type's converter maps the enum value to localized text and back again.
            Assert.Equal("列挙型", type.PropertyDescriptor.Converter.ConvertToString(type.Value));
            Assert.Equal(PSPropertyType.Enum, type.PropertyDescriptor.Converter.ConvertFromString("列挙型"));
            Assert.Equal("はい", Child(encoding, "可被检索").PropertyDescriptor.Converter.ConvertToString(BooleanType.True));
            // The constraint on Encoding is a comma-separated list of allowed values.
            Assert.Equal("UTF-8,Shift_JIS,EUC-JP", Child(encoding, "属性约束").Value.ToString());
        }

        /// <summary>The editor service of a grid: shows the editor's dialog and lets the "user" act on it.</summary>
        private class Editing : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            private readonly Action<Control> _user;
            /// <summary>
            /// Looks up the named property on the instance. Edit later takes that property's editor
            /// and current value from it.
            /// </summary>
            public Editing(object instance, string property, Action<Control> user)
            {
                Instance = instance;
                PropertyDescriptor = TypeDescriptor.GetProperties(instance)[property];
                _user = user;
            }
            public IContainer Container { get { return null; } }
            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            /// <summary>
            /// Editors ask the context for the editor service. Only that service is offered; any
            /// other request gets null.
            /// </summary>
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public void CloseDropDown() { }
            /// <summary>
            /// Drop-down editors hand their control here, and the callback works on it
            /// synchronously; CloseDropDown has nothing to do.
            /// </summary>
            public void DropDownControl(Control control) { _user(control); }
            public DialogResult ShowDialog(Form dialog)
            {
                // The Shown handler is attached before the modal ShowDialog call, so the callback
                // runs once the dialog is up, inside its modal loop. The callback has to close the
                // dialog, for example by clicking OK, or ShowDialog never returns.
                dialog.Shown += delegate { _user(dialog); };
                return dialog.ShowDialog();
            }
            public object Edit()
            {
                // One object serves as both context and service provider, and EditValue returns
                // the value the editor produced.
                UITypeEditor editor = (UITypeEditor)PropertyDescriptor.GetEditor(typeof(UITypeEditor));
                return editor.EditValue(this, this, PropertyDescriptor.GetValue(Instance));
            }
        }

        private static void Click(Control dialog, string button)
        {
            // Clicks the single button with exactly that text; no match, or several, fails the
            // test.
            dialog.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
        }

        /// <summary>Selects a member in the collection dialog; returns the object its grid shows.</summary>
        private static object Select(Control dialog, int index)
        {
            // Selecting in the list makes the dialog's grid show that member, which is returned
            // for the caller to change.
            dialog.Controls.OfType<ListBox>().Single().SelectedIndex = index;
            return dialog.Controls.OfType<PropertyGrid>().Single().SelectedObject;
        }

        /// <summary>Acts on the next Add_CollectionItem_PropertyGrid_Form once it is shown.</summary>
        private static void OnAddDialog(Action<Add_CollectionItem_PropertyGrid_Form> user)
        {
            // Must be registered before the click that opens the modal add dialog, because Idle
            // still fires inside that dialog's message loop. On each idle pass the handler looks
            // for a visible dialog, and it unsubscribes before acting so that it runs only once.
            EventHandler idle = null;
            idle = delegate
            {
                Add_CollectionItem_PropertyGrid_Form dialog = Application.OpenForms.OfType<Add_CollectionItem_PropertyGrid_Form>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                Application.Idle -= idle;
                user(dialog);
            };
            Application.Idle += idle;
        }

        [Fact]
        public void EditorsAddChangeAndRemoveItemsAndTheTemplateReadsBack()
        {
            PSPropertyTempLate template = PSPropertyTempLates.PropertyTempLates["PSItem.PSFile.TXT"];
            int changes = 0;
            // Counting PropertyChanged events shows whether the editor reported its changes.
            template.PropertyChanged += delegate { changes++; };

            new Editing(template, "Categorys", dialog =>
            {
                // Two adds and one remove leave one new item with the default name, next to the
                // existing category, which is then renamed.
                Click(dialog, "Add");
                Click(dialog, "Add");
                Click(dialog, "Remove");
                PSPropertyCategory text = (PSPropertyCategory)Select(dialog, 0);
                text.CategoryName = "Plain";
                // A new name that differs from the old one only in letter case is refused.
                Assert.ThrowsAny<Exception>(() => text.CategoryName = "PLAIN");
                Click(dialog, "OK");
            }).Edit();
            Assert.True(changes > 0);
            Assert.Equal(new[] { "Plain", "新規項目1" }, template.Categorys.Cast<PSPropertyCategory>().Select(c => c.CategoryName));

            // Edits the properties of the category added above, at index 1. One new property
            // survives, carrying the default value set on the first member.
            new Editing(template.Categorys[1], "Propertys", dialog =>
            {
                Click(dialog, "Add");
                ((PSPropertyBase)Select(dialog, 0)).DefaultValue = "none";
                Click(dialog, "Add");
                Click(dialog, "Remove");
                Click(dialog, "OK");
            }).Edit();
            Assert.Equal(new[] { "Encoding", "新規項目1" }, template.GetProperties().Select(p => p.PropertyName));

            new Editing(template, "Aliases", dialog =>
            {
                // The add dialog is modal, so its handling is queued before Add is clicked.
                OnAddDialog(add =>
                {
                    PSPropertyAlias alias = (PSPropertyAlias)add.SelectedObject;
                    alias.CultureCode = "en-US";
                    alias.DisPlayName = "Text";
                    add.AcceptButton.PerformClick();
                });
                Click(dialog, "Add");
                Click(dialog, "OK");
            }).Edit();
            PSPropertyAlias english = template.Aliases["en-US"];
            english.Description = (string)new MultilineTextEditor().EditValue(new Editing(english, "Description", box => box.Text += "\r\nline 3"), "line 1\nline 2");
            // Editing without a change returns the value as it was.
            Assert.Equal(english.Description, new MultilineTextEditor().EditValue(new Editing(english, "Description", box => { }), english.Description));

            string xml = template.Serialize();
            PSPropertyTempLate back = PSPropertyTempLate.DeSerialize(xml);
            // Serializing the deserialized copy must give the same XML.
            Assert.Equal(xml, back.Serialize());
            Assert.Equal("line 1\r\nline 2\r\nline 3", back.Aliases["en-US"].Description);
            Assert.Equal("none", back.GetPropertyEntity("新規項目1").DefaultValue);
        }

        [Fact]
        public void InheritedTemplateMergesAncestorsAndShowsTheirPropertiesNotDesignable()
        {
            // Builds a template from the drawing template's stored content; the result also
            // carries its ancestors' categories and properties.
            PSPropertyTempLate merged = new PSPropertyTempLate("PSItem.PSFile.DWG", PSPropertyTempLates.PropertyTempLates["PSItem.PSFile.DWG"].GetTemplateContent());

            Assert.Equal(new[] { "General", "Document", "Drawing" }, merged.Categorys.Cast<PSPropertyCategory>().Select(c => c.CategoryName));
            // Baseclass names the template a property comes from and is empty for the template's
            // own properties. Only those own properties can be designed.
            Assert.Equal(new[] { "Keywords:PSItem", "Description:PSItem.PSFile", "DocumentNo:PSItem.PSFile", "DrawingNo:", "Scale:" },
                merged.GetProperties().Select(p => p.PropertyName + ":" + p.Baseclass));
            Assert.Equal(new[] { false, false, false, true, true }, merged.GetProperties().Select(p => p.CanDesign));

            GridItem categorys = Child(Show(merged), "Categorys");
            GridItem inherited = Child(categorys, "Document", "属性集合", "DocumentNo");
            Assert.Equal("DocumentNo", inherited.Value);
            // An inherited property shows as a leaf holding just its name, while an own property
            // exposes editable fields.
            Assert.Empty(inherited.GridItems);
            Assert.False(Child(categorys, "Drawing", "属性集合", "Scale", "属性名称").PropertyDescriptor.IsReadOnly);

            GridItem name = Child(Show(merged.GetPropertyEntity("Keywords")), "属性名称");
            // Shown on its own, an inherited property offers just its name, and that name is
            // read-only.
            Assert.True(name.PropertyDescriptor.IsReadOnly);
            Assert.Single(name.Parent.GridItems);
            // Serialize writes only the template's own properties.
            Assert.DoesNotContain("Keywords", merged.Serialize());

            PSPropertyTempLate drawing = PSPropertyTempLates.PropertyTempLates["PSItem.PSFile.DWG"];
            // A name containing an apostrophe, set through TemplateContent, must come back
            // unchanged from GetTemplateContent.
            drawing.TemplateContent = drawing.TemplateContent.Replace("\"Drawing\"", "\"Owner's drawing\"");
            Assert.Contains("\"Owner's drawing\"", drawing.GetTemplateContent());
        }
    }
}
