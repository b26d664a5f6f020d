/*
 * Drives the real modal file and folder dialogs from inside their own message loop. A WinForms
 * timer started before the dialog finds the visible dialog form and walks its control tree. It
 * then fills in a path or picks a tree node and clicks a button by its caption. Each test checks
 * that a confirmed dialog returns the chosen path and a cancelled one returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PackageIO.Tests
{
    public class DialogsTests
    {
        static IEnumerable<Control> All(Control Parent)
        {
            // Depth-first and recursive, each control comes before its own descendants, so nested
            // buttons and combo boxes are reachable.
            return Parent.Controls.Cast<Control>().SelectMany(Child => new[] { Child }.Concat(All(Child)));
        }

        // Starts a timer that answers the dialog once it shows, then shows it.
        static T Answer<T>(Func<T> Show, Action<Form> Act)
        {
            // A WinForms timer ticks on the UI thread, so it still fires while the modal dialog
            // below runs its own message loop.
            var Timer = new Timer { Interval = 100 };
            Timer.Tick += (Sender, Args) =>
            {
                // The last visible open form is taken as the dialog; until one appears the tick
                // does nothing and polling continues every 100 ms.
                Form Dialog = Application.OpenForms.Cast<Form>().LastOrDefault(Open => Open.Visible);
                if (Dialog == null) return;
                // Stopping before acting ensures Act runs once, even if the dialog is still
                // visible on the next tick.
                Timer.Stop();
                Act(Dialog);
            };
            Timer.Start();
            // Show blocks until the dialog closes, so its return value is whatever the simulated
            // click produced.
            return Show();
        }

        static void Click(Form Dialog, string Text)
        {
            All(Dialog).OfType<Button>().First(Button => Button.Text == Text).PerformClick();
        }

        static void Type(Form Dialog, string FileName, string Button)
        {
            // The exact type comparison skips ComboBox subclasses, and the last plain ComboBox in
            // tree order is treated as the file-name box.
            All(Dialog).Last(Control => Control.GetType() == typeof(ComboBox)).Text = FileName;
            Click(Dialog, Button);
        }

        [Fact]
        public void FileDialogsReturnTheConfirmedPathOrNull()
        {
            // GetTempFileName creates the file, so the Open dialog can accept it, while the .sav
            // path does not exist yet for the Save dialog.
            string FilePath = Path.GetTempFileName(), NewPath = FilePath + ".sav";
            Assert.Equal(FilePath, Answer(() => Dialogs.OpenDialog("Open"), Dialog => Type(Dialog, FilePath, "Open")));
            Assert.Equal(new[] { FilePath }, Answer(() => Dialogs.OpenMultiDialog("Open"), Dialog => Type(Dialog, FilePath, "Open")));
            Assert.Equal(NewPath, Answer(() => Dialogs.SaveDialog("Save"), Dialog => Type(Dialog, NewPath, "Save")));

            // Cancel must produce null from each of the three file dialogs, including the
            // multi-select one.
            Assert.Null(Answer(() => Dialogs.OpenDialog(), Dialog => Click(Dialog, "Cancel")));
            Assert.Null(Answer(() => Dialogs.OpenMultiDialog(), Dialog => Click(Dialog, "Cancel")));
            Assert.Null(Answer(() => Dialogs.SaveDialog(), Dialog => Click(Dialog, "Cancel")));
            File.Delete(FilePath);
        }

        [Fact]
        public void BrowseDialogReturnsTheSelectedFolderOrNull()
        {
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Answer(() => Dialogs.BrowseDialog("Pick"), Dialog =>
            {
                TreeView Tree = All(Dialog).OfType<TreeView>().Single();
                // Selects the child named "Personal" under the first root node, which must map to
                // the SpecialFolder.Personal path.
                Tree.SelectedNode = Tree.Nodes[0].Nodes.Cast<TreeNode>().First(Node => Node.Text == "Personal");
                Click(Dialog, "OK");
            }));
            Assert.Null(Answer(() => Dialogs.BrowseDialog(), Dialog => Click(Dialog, "Cancel")));
        }
    }
}
