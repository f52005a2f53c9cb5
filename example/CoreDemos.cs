using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Analysis.Cbc.BucketCounter;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Files.Readers.Cbc.LegacyCho;

namespace BRASATEC.Example
{
    /// <summary>
    /// The demos of BRASATEC.Desktop.WinForms.Core.
    /// </summary>
    internal static partial class Program
    {
        static partial void AddCoreDemos(IDictionary<string, Action<string[]>> demos)
        {
            demos["palette"] = PaletteDemo;
            demos["editor"] = EditorDemo;
            demos["counts"] = CountsDemo;
            demos["dualpane"] = DualPaneDemo;
            demos["font"] = FontDemo;
            demos["grouppanel"] = GroupPanelDemo;
            demos["textbox"] = TextBoxDemo;
        }

        /// <summary>
        /// A button opens the palette below itself, seeded with the colour given (RRGGBB); the
        /// colour picked is printed and shown on the button.
        /// </summary>
        private static void PaletteDemo(string[] args)
        {
            var form = new Form { Text = "Palette", ClientSize = new Size(300, 200) };
            var button = new Button { Text = "Colour...", Location = new Point(20, 20), Width = 100 };
            string color = args.FirstOrDefault() ?? "";
            button.Click += (sender, e) =>
            {
                using (var palette = new PaletteForm { Color = color })
                {
                    palette.Location = button.PointToScreen(new Point(0, button.Height));
                    // Every pick closes the palette, so its DialogResult says nothing: the colour does.
                    palette.ShowDialog(form);
                    color = palette.Color;
                }
                Console.WriteLine("Colour: " + (color.Length == 0 ? "none" : color));
                button.BackColor = color.Length == 0 ? SystemColors.Control : ColorTranslator.FromHtml("#" + color);
            };
            form.Controls.Add(button);
            Application.Run(form);
        }

        /// <summary>
        /// The text file editor as an MDI child: File > New or Open names the file; the editor adds
        /// Save and Close to File, and Undo to Paste to Edit.
        /// </summary>
        private static void EditorDemo(string[] args)
        {
            var parent = new Form { Text = "Editor", IsMdiContainer = true, ClientSize = new Size(700, 450) };
            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("&File");
            void Open(string path)
            {
                var editor = new TextFileEditor { MdiParent = parent, DataFile = path, WindowState = FormWindowState.Maximized };
                editor.Show();
            }
            void Ask(FileDialog dialog)
            {
                dialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
                using (dialog)
                {
                    if (dialog.ShowDialog(parent) == DialogResult.OK)
                        Open(dialog.FileName);
                }
            }
            // The editor inserts Save at 3 and Close at 5.
            file.DropDownItems.Add("&New...", null, (sender, e) => Ask(new SaveFileDialog { OverwritePrompt = false }));
            file.DropDownItems.Add("&Open...", null, (sender, e) => Ask(new OpenFileDialog()));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add("E&xit", null, (sender, e) => parent.Close());
            menu.Items.Add(file);
            menu.Items.Add(new ToolStripMenuItem("&Edit"));
            parent.MainMenuStrip = menu;
            parent.Controls.Add(menu);
            if (args.Length > 0)
                parent.Load += (sender, e) => Open(Path.GetFullPath(args[0]));
            Application.Run(parent);
        }

        /// <summary>
        /// The counts report of a choice file (.cho) in the text report window.
        /// </summary>
        private static void CountsDemo(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: Example.exe counts FILE.cho");
                return;
            }
            var counter = new CbcBucketCounter(LegacyChoiceFileReader.GetResponseType(args[0]), LegacyChoiceFileReader.GetQuickNoneOption(args[0]), null);
            using (var reader = LegacyChoiceFileReader.Open(args[0]))
            {
                for (var respondent = reader.ReadNextRespondent(); respondent != null; respondent = reader.ReadNextRespondent())
                    counter.Tally(respondent);
            }
            using (var report = new TextReportForm { Title = "Counts: " + Path.GetFileName(args[0]), Text = counter.Report, StartPosition = FormStartPosition.CenterScreen })
                Application.Run(report);
        }

        /// <summary>
        /// The dual-pane select view over attribute names; each move is printed.
        /// </summary>
        private static void DualPaneDemo(string[] args)
        {
            var items = new[] { "Brand", "Price", "Size", "Colour", "Warranty" }
                .Select((label, i) => new DualPaneSelectView.DualPaneSelectItem(label, i < 2)).ToList();
            var view = new DualPaneSelectView { Dock = DockStyle.Fill, AvailableListLabel = "Available attributes", SelectedListLabel = "Selected attributes", RefreshVisible = true };
            view.Initialize(items);
            view.ItemSelected += (index, selected) => Console.WriteLine($"{items[index].Label}: {(selected ? "selected" : "available")}");
            view.RefreshItems += (sender, e) => view.Initialize(items);
            var form = new Form { Text = "Dual-pane select", ClientSize = new Size(520, 320) };
            form.Controls.Add(view);
            Application.Run(form);
        }

        /// <summary>
        /// The font selection view; the font chosen is printed when the window closes.
        /// </summary>
        private static void FontDemo(string[] args)
        {
            var view = new FontSelectionView { Location = new Point(12, 12), Width = 400 };
            view.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold | FontStyle.Italic);
            var form = new Form { Text = "Font selection", ClientSize = new Size(430, 50) };
            form.Controls.Add(view);
            form.FormClosed += (sender, e) => Console.WriteLine("Font: " + view.Font);
            Application.Run(form);
        }

        /// <summary>
        /// A group panel that collapses with its chevron; the box below follows its height, and
        /// its help icon opens a message.
        /// </summary>
        private static void GroupPanelDemo(string[] args)
        {
            var panel = new GroupPanel { Text = "Estimation settings", HeaderBarColor = Color.LightSteelBlue, Location = new Point(12, 12), Size = new Size(360, 120) };
            panel.Controls.Add(new CheckBox { Text = "Save random draws", Location = new Point(12, 30), AutoSize = true });
            panel.Controls.Add(new CheckBox { Text = "Include the none option", Location = new Point(12, 55), AutoSize = true });
            var below = new Desktop.WinForms.Core.GroupBox { Text = "Below the panel", Location = new Point(12, 140), Size = new Size(360, 60) };
            panel.HeightChanged += (sender, change) =>
            {
                below.Top += change;
                Console.WriteLine("Height changed by " + change);
            };
            panel.HelpRequested += (sender, e) => MessageBox.Show("Collapse the panel with its chevron.", "Help");
            var form = new Form { Text = "Group panel", ClientSize = new Size(384, 220) };
            form.Controls.Add(panel);
            form.Controls.Add(below);
            Application.Run(form);
        }

        /// <summary>
        /// A text box with each extender: a number from 0 to 10, and a name of at most 8
        /// characters. Invalid text turns red with the reason as its tooltip.
        /// </summary>
        private static void TextBoxDemo(string[] args)
        {
            var form = new Form { Text = "Text box extenders", ClientSize = new Size(360, 100) };
            var number = new TextBox { Location = new Point(150, 15), Width = 180, Text = "5" };
            var name = new TextBox { Location = new Point(150, 55), Width = 180, Text = "Study" };
            var numeric = new NumericTextBoxExtender();
            numeric.SetMin(number, 0);
            numeric.SetMax(number, 10);
            numeric.SetAllowDecimal(number, true);
            numeric.SetEnabled(number, true);
            var validator = new TextBoxExtender();
            validator.SetHandler(name, text => text.Length == 0 ? "A name is needed" : text.Length > 8 ? "At most 8 characters" : null);
            validator.SetEnabled(name, true);
            form.Controls.Add(new Label { Text = "Number (0 to 10):", Location = new Point(12, 18), AutoSize = true });
            form.Controls.Add(new Label { Text = "Name (1 to 8 chars):", Location = new Point(12, 58), AutoSize = true });
            form.Controls.Add(number);
            form.Controls.Add(name);
            form.FormClosed += (sender, e) => Console.WriteLine($"Number: {number.Text} ({(numeric.IsValid(number) ? "valid" : "invalid")}), name: {name.Text}");
            Application.Run(form);
        }
    }
}
