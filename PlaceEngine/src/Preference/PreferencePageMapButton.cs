/*
 * Provides a preferences tab page that lists map-button plugins and lets the user pick one. The
 * first time the page is selected it loads the plugin infos once, wraps each one whose instance
 * can be created in an Item stored as its row's Tag, and preselects the row whose type matches the
 * current button. OnBeforeSave takes the selected row's Item and hands its instance to both the
 * saved configuration and the button manager; OnCancel does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PlaceEngine.Plugin;

namespace PlaceEngine.Preference
{
    public class PreferencePageMapButton : UserControl, IPreferencePage
    {
        /// <summary>
        /// Pairs a plugin descriptor with one instance created from it; Init must return true
        /// before the other properties are read, since they go through that instance.
        /// </summary>
        public class Item
        {
            private MapButtonBase instance;
            private PluginInfo info;

            public bool Init(PluginInfo info)
            {
                this.info = info;
                // The cast throws if the created object is not a MapButtonBase, while a null
                // result is reported by returning false.
                this.instance = (MapButtonBase)info.CreateInstance();

                if(instance == null)
                    return false;
                return true;
            }

            public string DisplayName
            {
                get { return instance.DisplayName; }
            }


            public string TypeFullName
            {
                get
                {
                    return instance.GetType().FullName;
                }
            }

            public string Path
            {
                get { return info.Path; }
            }

            public MapButtonBase Instance
            {
                get { return this.instance; }
            }

            public override string ToString()
            {
                return this.DisplayName;
            }
        }

        private IContainer components;
        private ListView buttonListView;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private TabControl parent;
        /// <summary>
        /// Null until the page is first shown; once set, later OnSelected calls return at once, so
        /// the list is filled only once.
        /// </summary>
        private PluginInfo[] infos;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PreferencePageMapButton));
            this.buttonListView = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.SuspendLayout();
            // 
            // buttonListView
            // 
            this.buttonListView.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3});
            this.buttonListView.FullRowSelect = true;
            this.buttonListView.HideSelection = false;
            resources.ApplyResources(this.buttonListView, "buttonListView");
            this.buttonListView.MultiSelect = false;
            this.buttonListView.Name = "buttonListView";
            this.buttonListView.UseCompatibleStateImageBehavior = false;
            this.buttonListView.View = View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // PreferencePageMapButton
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.buttonListView);
            this.Name = "PreferencePageMapButton";
            this.ResumeLayout(false);
        }

        public PreferencePageMapButton(TabControl parent)
        {
            this.parent = parent;
            InitializeComponent();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            Rectangle rect = this.ClientRectangle;

            // Leaves a 10-pixel margin on the right and bottom; e.g. a 400×300 client area gives a
            // 390×290 list.
            rect.Width -= 10;
            rect.Height -= 10;
            this.buttonListView.SetBounds(
                    rect.Left, rect.Top, rect.Width, rect.Height);
        }
        public void OnBeforeSave()
        {
            // MultiSelect is off, so at most one row is selected; with none selected, the current
            // button settings stay unchanged.
            if (buttonListView.SelectedItems.Count > 0)
            {
                Item item = (Item)buttonListView.SelectedItems[0].Tag;
                PEConf.Instance.SetMapButton(item.Instance);
                MapButtonManager.I.CurrentButton = item.Instance;
            }
        }

        public void OnCancel()
        {
        }

        public void OnSelected()
        {
            if (infos != null)
                return;
            // The previous cursor is put back once loading and filling are done.
            Cursor cur = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            infos = MapButtonManager.I.Load();
            foreach (PluginInfo info in infos)
            {
                Item item = new Item();
                // Plugins whose instance cannot be created get no row in the list.
                if (item.Init(info))
                {
                    ListViewItem lvitem = new ListViewItem();
                    lvitem.Tag = item;
                    lvitem.Text = item.DisplayName;
                    lvitem.SubItems.Add(item.TypeFullName);
                    lvitem.SubItems.Add(item.Path);
                    this.buttonListView.Items.Add(lvitem);
                    // Compares full type names rather than instances, because each Item holds its
                    // own newly created instance.
                    if (MapButtonManager.I.CurrentButton.GetType().FullName
                            == item.TypeFullName)
                    {
                        lvitem.Selected = true;
                    }
                }
            }
            Cursor.Current = cur;
        }
    }
}
