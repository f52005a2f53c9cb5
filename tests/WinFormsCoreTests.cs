/*
 * Builds each shared WinForms control or helper, sets its properties as a form would, and asserts
 * the state it reaches. Every test that creates a control does so inside StaThread.Run, which
 * joins the thread and rethrows any exception from it, so a failed assertion there still fails the
 * test. Files a control reads are written to a TempFolder before the STA thread starts and are
 * deleted after it has joined. The hex colour checks build no control and run on the test thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BRASATEC.Desktop.WinForms.Core;
using Xunit;

namespace BRASATEC.Tests
{
    public class WinFormsCoreTests
    {
        [Fact]
        public void FormsConstructWithTheirResources()
        {
            StaThread.Run(() =>
            {
                // The palette holds its colour as six-digit hex text with no '#', the same form
                // HexColor reads and writes further down.
                using (var palette = new PaletteForm { Color = "00FF00" })
                    Assert.Equal("00FF00", palette.Color);
                // A non-null Icon shows that the editor's resources were read when it was
                // constructed.
                using (var editor = new TextFileEditor())
                    Assert.NotNull(editor.Icon);
                using (var report = new TextReportForm())
                {
                    // The designer's caption is the caption, and the report starts empty.
                    Assert.Equal("Text Report", report.Title);
                    Assert.Equal("", report.Text);
                }
                // A help subscriber makes the panel paint the Help icon of Properties.Resources.
                using (var panel = new GroupPanel { Text = "Options" })
                using (var bitmap = new Bitmap(panel.Width, panel.Height))
                {
                    panel.HelpRequested += (sender, e) => { };
                    // DrawToBitmap runs the panel's paint code into the bitmap without showing the
                    // panel, so the check passes as long as painting throws nothing.
                    panel.DrawToBitmap(bitmap, new Rectangle(Point.Empty, panel.Size));
                }
            });
        }

        [Fact]
        public void CheckingARadioPanelUnchecksItsSiblingsAndEnablesOnlyItsChildren()
        {
            StaThread.Run(() =>
            {
                using (var form = new Form())
                {
                    // The two panels are siblings on one form, and each holds one child: the file
                    // browser under createNew and the recent list under openExisting.
                    var createNew = new RadioPanel { Checked = true };
                    var openExisting = new RadioPanel();
                    var dataFile = new FileBrowser();
                    // recentFiles starts disabled, so the later True assertion shows that checking
                    // openExisting is what enabled it.
                    var recentFiles = new RecentFileView { Enabled = false };
                    createNew.Controls.Add(dataFile);
                    openExisting.Controls.Add(recentFiles);
                    form.Controls.Add(createNew);
                    form.Controls.Add(openExisting);

                    // Checking openExisting clears createNew and disables its child, while the
                    // child of the newly checked panel is enabled.
                    openExisting.Checked = true;
                    Assert.False(createNew.Checked);
                    Assert.False(dataFile.Enabled);
                    Assert.True(recentFiles.Enabled);

                    // Checking back shows that the swap works in both directions, not only from
                    // the starting state.
                    createNew.Checked = true;
                    Assert.False(openExisting.Checked);
                    Assert.True(dataFile.Enabled);
                    Assert.False(recentFiles.Enabled);
                }
            });
        }

        [Fact]
        public void FileBrowserChecksCharactersExtensionAndExistence()
        {
            // Both files are written before the STA thread starts, and the folder is disposed only
            // after it joins, so the browser finds them on disk.
            using (var folder = new TempFolder())
            {
                string data = folder.Write("data.csv", "a,b\n");
                string text = folder.Write("data.txt", "a b\n");
                StaThread.Run(() =>
                {
                    // The filter admits only .csv, and FileMustExist makes a missing file invalid;
                    // each assignment below breaks one condition at a time.
                    using (var browser = new FileBrowser { FileFilter = "Comma-separated values (*.csv)|*.csv", FileMustExist = true })
                    {
                        string changed = null;
                        // changed keeps the last name the event passed, so the next assertion
                        // shows the event fired with the full path that was set.
                        browser.FileNameChanged += name => changed = name;

                        browser.FileName = data;
                        Assert.True(browser.IsValid);
                        Assert.Equal(data, changed);

                        // The '|' makes this name invalid even though its extension matches the
                        // filter.
                        browser.FileName = folder.File("da|ta.csv");
                        Assert.False(browser.IsValid);
                        // This file exists but fails on its .txt extension.
                        browser.FileName = text;
                        Assert.False(browser.IsValid);
                        // This is a .csv with a usable name, but it fails because no such file
                        // exists while FileMustExist is true.
                        browser.FileName = folder.File("missing.csv");
                        Assert.False(browser.IsValid);
                        browser.FileName = "";
                        Assert.False(browser.IsValid);

                        // A file still to be written passes once it need not exist.
                        browser.FileMustExist = false;
                        browser.FileName = folder.File("missing.csv");
                        Assert.True(browser.IsValid);
                    }
                });
            }
        }

        /// <summary>
        /// Only Light has a Description; item 0 is Light because the items follow the order of the
        /// array given to the helper.
        /// </summary>
        private enum Shade
        {
            [Description("Light shade")] Light,
            Dark,
        }

        [Fact]
        public void ComboBoxHelperMakesTheValueTheSelectedValue()
        {
            StaThread.Run(() =>
            {
                using (var form = new Form())
                {
                    // The form gives the combo a binding context, which a bound list needs before
                    // SelectedValue can pick an item.
                    var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                    form.Controls.Add(combo);
                    // The combo is passed by ref, so after the call combo names whatever box the
                    // helper left there, and the assertions read that box.
                    ComboBoxHelper<Shade>.CreateHelpers(ref combo, new[] { Shade.Light, Shade.Dark });
                    combo.SelectedValue = Shade.Dark;
                    // SelectedValue gives back the enum value itself, not its display text, so it
                    // casts straight to Shade.
                    Assert.Equal(Shade.Dark, (Shade)combo.SelectedValue);
                    Assert.Equal("Light shade", combo.GetItemText(combo.Items[0]));
                }
            });
        }

        [Fact]
        public void RecentFileViewTakesTheSelectedRecentFile()
        {
            StaThread.Run(() =>
            {
                // Two recent paths fill the view, and its first child control is taken to be the
                // list that shows them.
                using (var view = new RecentFileView { RecentFiles = new[] { "/data/a.cbchb", "/data/b.cbchb" } })
                {
                    var list = (ListBox)view.Controls[0];
                    // Selecting the second row is enough to set FileName to that path; no
                    // double-click or other confirmation is needed.
                    list.SelectedIndex = 1;
                    Assert.Equal("/data/b.cbchb", view.FileName);
                }
            });
        }

        [Fact]
        public void AutoWrapLabelGrowsToItsWrappedText()
        {
            StaThread.Run(() =>
            {
                // Width stays at 100 while Text changes, so any growth has to come from wrapping
                // into extra height.
                using (var label = new AutoWrapLabel { Width = 100, Text = "One" })
                {
                    int oneLine = label.Height;
                    label.Text = "A description long enough to wrap over several lines of this label";
                    // More than twice the one-line height needs three or more lines, not just a
                    // second one.
                    Assert.True(label.Height > 2 * oneLine);
                }
            });
        }

        [Fact]
        public void NumberSettingGivesItsDefaultOutsideTheRange()
        {
            StaThread.Run(() =>
            {
                // The range is 0 to 10 with a default of 5; the colours are set, but only Value is
                // read.
                using (var setting = new NumberSetting { Min = 0, Max = 10, Default = 5, ErrorColor = Color.Red, TextColor = Color.Blue })
                {
                    setting.Value = 7.5;
                    Assert.Equal(7.5, setting.Value);
                    // 11 is past Max, so Value reads back 5, the Default, rather than a clamped
                    // 10.
                    setting.Value = 11;
                    Assert.Equal(5, setting.Value);
                    // 10 is kept, which shows that Max itself lies inside the range.
                    setting.Value = 10;
                    Assert.Equal(10, setting.Value);
                }
            });
        }

        [Fact]
        public void NumericTextBoxExtenderColoursAValueOutOfRange()
        {
            StaThread.Run(() =>
            {
                // The extender works per box: the range is 0 to 10, red marks an error, and
                // checking is then switched on for this box.
                using (var extender = new NumericTextBoxExtender())
                using (var box = new TextBox { ForeColor = Color.Blue })
                {
                    extender.SetMin(box, 0);
                    extender.SetMax(box, 10);
                    extender.SetErrorColor(box, Color.Red);
                    extender.SetEnabled(box, true);

                    // 11 is above Max, so the box is invalid and its text turns red.
                    box.Text = "11";
                    Assert.False(extender.IsValid(box));
                    Assert.Equal(Color.Red, box.ForeColor);
                    // -0.5 lies below Min 0, so it is invalid as well.
                    box.Text = "-0.5";
                    Assert.False(extender.IsValid(box));
                    // At the Max of 10 the box is valid again, and its fore colour goes back to
                    // the blue it had before.
                    box.Text = "10";
                    Assert.True(extender.IsValid(box));
                    Assert.Equal(Color.Blue, box.ForeColor);
                }
            });
        }

        [Fact]
        public void HexColorReadsAndWritesSixHexDigits()
        {
            // Mixed-case hex digits are accepted.
            Assert.True(HexColor.IsValidHexColor("00ff0A"));
            // An empty string counts as valid, but null does not.
            Assert.True(HexColor.IsValidHexColor(""));
            Assert.False(HexColor.IsValidHexColor(null));
            // A leading '#', five digits or a non-hex letter each fail, so only six bare digits
            // pass.
            Assert.False(HexColor.IsValidHexColor("#FF0000"));
            Assert.False(HexColor.IsValidHexColor("FF000"));
            Assert.False(HexColor.IsValidHexColor("GG0000"));
            Assert.Equal("FF0000", HexColor.ToHexColor(Color.Red));
            // Alpha is dropped: with alpha 128 the result is still just the three RGB bytes 10, 11
            // and 12, written as 0A0B0C.
            Assert.Equal("0A0B0C", HexColor.ToHexColor(Color.FromArgb(128, 10, 11, 12)));
            // With '#' added in front, the output reads back through ColorTranslator.FromHtml to
            // the same ARGB value it started from.
            Assert.Equal(Color.FromArgb(10, 11, 12).ToArgb(), ColorTranslator.FromHtml("#" + HexColor.ToHexColor(Color.FromArgb(10, 11, 12))).ToArgb());
        }
    }
}
