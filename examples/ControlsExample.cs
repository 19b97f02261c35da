/*
 * Builds one themed window in code, wires console output to its events and hands it to the Windows
 * Forms message loop. Controls are placed by absolute coordinates, except the command bar docked
 * at the top and the status bar docked at the bottom. The sliding panel, status panel and spinner
 * are not added to the form; they are shown from its Shown event, once the window is on screen. An
 * optional first argument is a number of milliseconds after which a timer closes the form, ending
 * Application.Run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GaldaVel.Controls;
using OLVColumn = BrightIdeasSoftware.OLVColumn;

namespace Examples
{
    /// <summary>
    /// controls [MS]: opens one SUForm window holding every themed control, with a sliding panel, a status panel and
    /// a list of a few rows, prints the events they raise, and runs until the window is closed (or MS have passed).
    /// </summary>
    public static class ControlsExample
    {
        public static void Run(string[] args)
        {
            var form = new SUForm { Text = "Controls", ClientSize = new Size(800, 822) };
            var bar = new SUCommandBar { Dock = DockStyle.Top, Height = 40 };
            bar.Controls.Add(new SUCommandBarTitle { Text = "Accounts", Location = new Point(10, 8), AutoSize = true });
            bar.Controls.Add(new SUCommandBarLinkLabel { Text = "Refresh", Location = new Point(700, 12), AutoSize = true });

            var title = new SUPageTitle { Text = "Customers", Location = new Point(20, 50), AutoSize = true };
            var label = new SULabel { Text = "Name", Location = new Point(20, 95), AutoSize = true };
            var name = new SUTextBox { Hint = "Name...", Location = new Point(120, 90), Width = 200 };
            var password = new SUTextBox { Hint = "Password", IsPassword = true, Location = new Point(120, 125), Width = 200 };
            var drop = new SUDropDown { Hint = "Pick a file", Location = new Point(120, 160), Width = 200 };
            var combo = new SUComboBox { Location = new Point(120, 195), Width = 200 };
            combo.AddRange(new[] { "Red", "Green", "Blue" });
            var button = new SUButton { Text = "Save", Location = new Point(340, 90), Width = 90 };
            var link = new SULinkLabel { Text = "Show details", Location = new Point(340, 130), AutoSize = true };
            var image = new SUImageButton { Image = new Bitmap(24, 24), Location = new Point(340, 160), Size = new Size(24, 24) };
            var info = new SUInfoBlock { Text = "3 customers", Location = new Point(460, 90), AutoSize = true };
            var panelInfo = new SUInfoPanel { Title = "Tip", Information = "Select a row to edit it.", Location = new Point(460, 120), Size = new Size(300, 100) };

            var options = new SUOptionBlockList { Location = new Point(20, 240), Size = new Size(760, 212) };
            foreach (var text in new[] { "Accounts", "Payments", "Reports" })
                options.Items.Add(new SUOptionBlock { Text = text });
            // A command button sits in the same item list as the three option blocks.
            options.Items.Add(new SUCommandButton { Text = "New" });

            var list = new SUListView { CheckBoxes = true, ShowToggleCheck = true, Location = new Point(20, 462), Size = new Size(760, 180) };
            var nameColumn = new OLVColumn { Text = "Name", Width = 300 };
            // OLVColumn is a ColumnHeader, so it goes into the ordinary Columns collection; the
            // name column is kept in a variable so it can be set as the primary sort column.
            list.Columns.AddRange(new ColumnHeader[] { nameColumn, new OLVColumn { Text = "Balance", Width = 150 } });
            // Each row's strings follow the column order: name first, then balance.
            list.Items.AddRange(new[] { new ListViewItem(new[] { "Acme Ltd", "12.50" }), new ListViewItem(new[] { "Bolt plc", "3.00" }), new ListViewItem(new[] { "Crest & Co", "7.25" }) });
            // Rows are sorted by name, ascending.
            list.PrimarySortColumn = nameColumn;
            list.PrimarySortOrder = SortOrder.Ascending;

            var pager = new SUPagination { Location = new Point(20, 652) };
            var status = new SUStatusBar { Dock = DockStyle.Bottom, Height = 30 };
            var spinnerTarget = new Panel { Location = new Point(600, 652), Size = new Size(80, 80) };

            form.Controls.AddRange(new Control[] { pager, spinnerTarget, list, options, panelInfo, info, image, link, button, combo, drop, password, name, label, title, bar, status });
            // The pager is given 25 rows; its PageSelected handler below prints the index of each
            // page chosen.
            pager.TotalRowCount = 25;

            // Each handler prints the data of its event, so the console shows what the user did.
            combo.ItemSelected += (s, e) => Console.WriteLine("combo: {0} ({1})", e.Text, e.Index);
            pager.PageSelected += (s, e) => Console.WriteLine("page: " + e.Index);
            options.OptionClicked += (s, e) => Console.WriteLine("option: " + e.Option.Text);
            // The handler reads the list's checked items at the moment the event is raised.
            list.SelectAllCheckChanged += (s, e) => Console.WriteLine("all rows checked: " + list.CheckedItems.Count);
            name.TextChanged += (s, e) => Console.WriteLine("name: " + name.Text);
            drop.DropDownClick += (s, e) => Console.WriteLine("drop-down clicked");

            var sliding = new SUSlidingForm { Width = 200, Direction = AnchorStyles.Right, CanAutoHide = false };
            sliding.Controls.Add(new SULabel { Text = "A sliding panel", Location = new Point(20, 60), AutoSize = true });
            var statusPanel = new SUStatusPanel();
            // A warning-type status with its progress at 4 of 10.
            statusPanel.Set("Saving", "Please wait", SUStatusPanel.StatusType.Warning);
            statusPanel.ProgressMaximum = 10;
            statusPanel.ProgressCurrent = 4;
            // The spinner is bound to spinnerTarget, an empty panel beside the pager, which gives
            // it an area to show over.
            var spinner = new SUSpinner(spinnerTarget) { Text = "Loading" };

            // Showing these from Shown, not before Application.Run, means the form is already
            // displayed when they appear.
            form.Shown += (s, e) =>
            {
                form.Show(sliding, false);
                form.Show(statusPanel, false);
                spinner.Show();
                Console.WriteLine("shown: sliding panel, status panel, spinner");
            };
            if (args.Length > 0)
            {
                // int.Parse throws on a non-numeric argument, and a Timer interval below 1 is
                // rejected, both before the window opens.
                var timer = new Timer { Interval = int.Parse(args[0]) };
                // Stopping first keeps the tick from firing again while the form closes.
                timer.Tick += (s, e) => { timer.Stop(); form.Close(); };
                timer.Start();
            }

            // Blocks until this form closes, since closing the main form ends the message loop.
            Application.Run(form);
        }
    }
}
