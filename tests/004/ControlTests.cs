/*
 * Drives the custom Windows Forms controls inside a shown form and checks their layout, events and
 * state. Helpers pump the message loop for a fixed time or until a condition holds, raise clicks
 * without mouse input and read private fields by reflection. Each test builds its controls on an
 * 800 by 700 form from Form(), which is disposed at the end of the test. Slides and timers only
 * move while the loop is pumped, so every check of a position waits in PumpUntil first.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GaldaVel.Client.CustomEvents;
using GaldaVel.Controls;
using Xunit;
using OLVColumn = BrightIdeasSoftware.OLVColumn;

namespace Tests.Client
{
    /// <summary>
    /// Refuses every hide, used to check that closing the form is blocked while such a panel is
    /// shown.
    /// </summary>
    public class StubbornPanel : SUSlidingForm
    {
        protected override bool OnBeforeHide()
        {
            return false;
        }
    }

    /// <summary>
    /// Real controls in a real window under Xvfb; slides and timed hides need the message loop pumped.
    /// </summary>
    public class ControlTests
    {
        /// <summary>
        /// The do-while runs DoEvents at least once even for 0 milliseconds, and the short sleep
        /// keeps the loop from spinning.
        /// </summary>
        private static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            while (watch.ElapsedMilliseconds < milliseconds);
        }

        /// <summary>
        /// Pumps until <paramref name="done"/> holds or a generous deadline passes, for a shared, noisy machine.
        /// </summary>
        private static void PumpUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked before each pump, and on timeout the loop just returns, so
            // the Assert that follows reports the failure.
            while (!done() && watch.ElapsedMilliseconds < 10000)
                Pump(10);
        }

        private static void Click(Control control)
        {
            // Calls the protected Control.OnClick so Click is raised without a mouse event.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        private static T Field<T>(object owner, string name)
        {
            // Looks the field up on the runtime type only, so it finds private fields declared
            // there and not ones declared in a base class.
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }

        private static SUForm Form()
        {
            // The form is shown and pumped before it is returned, so its window exists before a
            // test adds controls or reads positions.
            var form = new SUForm { ClientSize = new Size(800, 700) };
            form.Show();
            Pump(50);
            return form;
        }

        [Fact]
        public void PanelsSlideInAndOutAndHideOnEscape()
        {
            using (var form = Form())
            {
                // A 300-wide panel sliding in from the right of the 800-wide form comes to rest at
                // Left 800 - 300 = 500.
                var panel = new SUSlidingForm { Width = 300, Direction = AnchorStyles.Right };
                var box = new TextBox();
                panel.Controls.Add(box);
                form.Show(panel);
                PumpUntil(() => panel.Left == 500);
                Assert.Equal(500, panel.Left);

                // A key-down message carrying the Escape key, addressed to the text box inside the
                // panel.
                var escape = Message.Create(box.Handle, 0x100, (IntPtr)27, IntPtr.Zero);
                // Feeding the message to the form's filter makes the panel slide back out to 800,
                // just past the right edge.
                form.PreFilterMessage(ref escape);
                PumpUntil(() => panel.Left == 800);
                Assert.Equal(800, panel.Left);

                var stubborn = new StubbornPanel { Width = 200, Direction = AnchorStyles.Right };
                form.Show(stubborn);
                PumpUntil(() => stubborn.Left == 600);
                // With the stubborn panel shown, Close is expected to leave the form open and
                // visible.
                form.Close();
                Pump(50);
                Assert.False(form.IsDisposed);
                Assert.True(form.Visible);

                var timed = new SUSlidingForm { Width = 300, Direction = AnchorStyles.Right, CanAutoHide = false };
                // The panel slides in to 500 and then, with no further input, slides back out to
                // 800 within the PumpUntil deadline.
                timed.ShowAutoHide(form, false, null, 1500);
                PumpUntil(() => timed.Left == 500);
                Assert.Equal(500, timed.Left);
                PumpUntil(() => timed.Left == 800);
                Assert.Equal(800, timed.Left);
            }
        }

        [Fact]
        public void TheStatusPanelShowsProgressAndUnwrapsFailures()
        {
            using (var form = Form())
            {
                var status = new SUStatusPanel();
                status.Set("Saving", "Please wait", SUStatusPanel.StatusType.Warning);
                status.ProgressMaximum = 10;
                status.ProgressCurrent = 4;
                form.Show(status);
                Pump(400);
                // The status panel is expected to span the full 800-pixel client width with its
                // top at 562.
                Assert.Equal(562, status.Top);
                Assert.Equal(800, status.Width);

                Exception caught = null;
                // The task's exception reaches the failure callback as the thrown
                // InvalidOperationException with message "x", not wrapped.
                status.PerformAction<int>(null, () => Task.Run<int>(new Func<int>(() => { throw new InvalidOperationException("x"); })), r => { }, e => caught = e);
                var watch = Stopwatch.StartNew();
                // The loop pumps because the callback runs through the message loop; after 3
                // seconds it stops, and the Assert fails on null.
                while (caught == null && watch.ElapsedMilliseconds < 3000)
                    Pump(20);
                Assert.Equal("x", caught.Message);
            }
        }

        [Fact]
        public void TextBoxesDropDownsAndCombosRaiseTheirEvents()
        {
            using (var form = Form())
            {
                var text = new SUTextBox { Hint = "Name..." };
                var drop = new SUDropDown();
                var combo = new SUComboBox();
                form.Controls.AddRange(new Control[] { text, drop, combo });
                object sender = null;
                var changes = 0;
                text.TextChanged += (s, e) => { sender = s; changes++; };
                // Setting Text raises TextChanged once, with the SUTextBox itself as sender; the
                // Hint does not count.
                text.Text = "Bob";
                Assert.Same(text, sender);
                Assert.Equal(1, changes);

                ComboItemSelectedEventArgs selected = null;
                combo.ItemSelected += (s, e) => selected = e;
                combo.AddRange(new[] { "Red", "Green", "Blue" });
                // Selecting by index raises ItemSelected with that item's text.
                combo.SetSelectedIndex(1);
                Assert.Equal("Green", selected.Text);
                Assert.Equal(1, combo.SelectedIndex);
                selected = null;
                // Index 5 is past the three items, so nothing is raised.
                combo.SetSelectedIndex(5);
                Assert.Null(selected);
                combo.Add(Tuple.Create("Shown", "val"));
                // For a tuple item at index 3, the event reports the tuple's second value, "val",
                // and not the shown "Shown".
                combo.SetSelectedIndex(3);
                Assert.Equal("val", selected.Text);

                // The combo has exactly one image button, and clicking it opens the private popup.
                Click(combo.Controls.OfType<SUImageButton>().Single());
                Pump(100);
                var popup = Field<ToolStripDropDown>(combo, "_popup");
                Assert.True(popup.Visible);
                // Clicking the third entry in the popup's list selects Blue at index 2 and closes
                // the popup.
                Click(Field<FlowLayoutPanel>(combo, "_flwItems").Controls[2]);
                Pump(100);
                Assert.Equal("Blue", selected.Text);
                Assert.Equal(2, selected.Index);
                Assert.False(popup.Visible);

                object dropped = null;
                drop.DropDownClick += (s, e) => dropped = s;
                // DropDownClick is raised at once, with the SUDropDown as sender and not the inner
                // button.
                Click(drop.Controls.OfType<SUImageButton>().Single());
                Assert.Same(drop, dropped);
            }
        }

        [Fact]
        public void PaginationCountsPagesAndMovesBetweenThem()
        {
            using (var form = Form())
            {
                var pager = new SUPagination();
                form.Controls.Add(pager);
                PageSelectedEventArgs page = null;
                pager.PageSelected += (s, e) => page = e;
                // Setting the row count raises PageSelected for page 0.
                pager.TotalRowCount = 25;
                Assert.Equal(0, page.Index);
                pager.SetPage(2);
                Assert.Equal(2, pager.SelectedPage);
                page = null;
                // SetPage(3) is expected to raise no event with 25 rows at the default page size.
                pager.SetPage(3);
                Assert.Null(page);
                // Changing the page size goes back to page 0 and raises the event again.
                pager.PageSize = 5;
                Assert.Equal(0, page.Index);
            }
        }

        [Fact]
        public void OptionBlocksAreAddedClickedAndRemoved()
        {
            using (var form = Form())
            {
                var list = new SUOptionBlockList();
                form.Controls.Add(list);
                var blocks = new[] { "Accounts", "Payments", "Reports" }.Select(t => new SUOptionBlock { Text = t }).ToArray();
                foreach (var block in blocks)
                    list.Items.Add(block);
                // Adding to Items places each block in Controls, in the order added.
                Assert.Equal(new[] { "Accounts", "Payments", "Reports" }, list.Controls.Cast<SUOptionBlock>().Select(b => b.Text).ToArray());

                string clicked = null;
                list.OptionClicked += (s, e) => clicked = e.Option.Text;
                // Clicking a block raises OptionClicked with that block as the option.
                Click(blocks[1]);
                Assert.Equal("Payments", clicked);
                // Removing from Items also removes the block from Controls, leaving 2.
                list.Items.Remove(blocks[1]);
                Assert.Equal(2, list.Controls.Count);
            }
        }

        [Fact]
        public void TheListViewChecksAllRowsFromItsHeader()
        {
            using (var form = Form())
            {
                // ShowToggleCheck adds a header checkbox that checks or clears every row.
                var list = new SUListView { CheckBoxes = true, ShowToggleCheck = true, Dock = DockStyle.Fill };
                var name = new OLVColumn { Text = "Name", Width = 200 };
                list.Columns.AddRange(new ColumnHeader[] { name, new OLVColumn { Text = "Balance", Width = 100 } });
                list.Items.AddRange(new[] { new ListViewItem(new[] { "Acme", "12.50" }), new ListViewItem(new[] { "Bolt", "3.00" }), new ListViewItem(new[] { "Crest", "7.25" }) });
                list.PrimarySortColumn = name;
                list.PrimarySortOrder = SortOrder.Ascending;
                form.Controls.Add(list);
                // The list is pumped so it and its header checkbox are laid out before they are
                // used.
                Pump(200);

                var toggles = 0;
                list.SelectAllCheckChanged += (s, e) => toggles++;
                // The header checkbox is expected directly in the form's Controls, not inside the
                // list.
                var header = form.Controls.OfType<CheckBox>().Single();
                // Checking it checks all three rows and raises SelectAllCheckChanged exactly once.
                header.Checked = true;
                Assert.All(list.Items.Cast<ListViewItem>(), item => Assert.True(item.Checked));
                Assert.Equal(1, toggles);
                // UncheckAll clears every row.
                list.UncheckAll();
                Assert.DoesNotContain(list.Items.Cast<ListViewItem>(), item => item.Checked);
            }
        }

        [Fact]
        public void TheSpinnerCoversAndReleasesItsTarget()
        {
            using (var form = Form())
            {
                var target = new Panel { Size = new Size(200, 200) };
                form.Controls.Add(target);
                // The spinner covers the given target control.
                var spinner = new SUSpinner(target);
                spinner.Show();
                Pump(300);
                Assert.True(spinner.Visible);
                // While shown, the spinner disables its target; Hide hides it and enables the
                // target again at once, with no pumping between.
                Assert.False(target.Enabled);
                spinner.Hide();
                Assert.False(spinner.Visible);
                Assert.True(target.Enabled);
            }
        }

        [Fact]
        public void ImageButtonsCommandBarsAndThemedControlsFollowTheirState()
        {
            using (var form = Form())
            {
                var normal = new Bitmap(8, 8);
                var disabled = new Bitmap(8, 8);
                var button = new SUImageButton { Image = normal, NotEnabledImage = disabled };
                var bar = new SUCommandBar();
                var changes = 0;
                bar.TypeChanged += (s, e) => changes++;
                bar.Controls.Add(new SUCommandBarTitle { Text = "Title" });
                form.Controls.AddRange(new Control[] { button, bar, new SUStatusBar(), new SUButton { Text = "OK" }, new SULabel { Text = "Label" }, new SUPageTitle { Text = "Page" },
                    new SUInfoBlock(), new SULinkLabel { Text = "Link" }, new SUCommandBarLinkLabel { Text = "Command" }, new SUInfoPanel() });
                Pump(100);

                button.Enabled = false;
                // Disabling swaps BackgroundImage to NotEnabledImage, and enabling puts the normal
                // image back.
                Assert.Same(disabled, button.BackgroundImage);
                button.Enabled = true;
                Assert.Same(normal, button.BackgroundImage);

                bar.Type = CommandBarType.Form;
                bar.Type = CommandBarType.Form;
                // Setting the same type twice raises TypeChanged only once.
                Assert.Equal(1, changes);
                Assert.Equal(Color.FromArgb(224, 233, 239), form.Controls.OfType<SUStatusBar>().Single().BackColor);

                var onUi = button.InvokeAction(() => { });
                // On the UI thread, InvokeAction runs the action and returns null.
                Assert.Null(onUi);
                var ran = false;
                // From a worker with true passed, the action runs on the UI thread, so
                // InvokeRequired is false inside it.
                var fromWorker = Task.Run(() => button.InvokeAction(() => ran = form.InvokeRequired == false, true));
                // The UI thread pumps in place of blocking on the task, because the action sent
                // from the worker needs the message loop to run.
                while (!fromWorker.IsCompleted)
                    Pump(10);
                Assert.NotNull(fromWorker.Result);
                Assert.True(ran);
            }
        }
    }
}
