/*
 * Drives the address book window through its buttons and checks the list, the shown/total count
 * and the dial stored for each name. The window is opened from the send window's destination
 * button. While it is open, the handler passed to Dialogs works it, and nested Dialogs answer the
 * message boxes that a duplicate add, a rename onto an existing name and a delete raise.
 * Settings.DatFilePath is deleted first so the count starts at 0 / 0. A second DialReferenceForm
 * at the end reads the same file, which shows the entries were kept.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Meldaria.Tests.TestEnvironment;

namespace Meldaria.Tests
{
    public class AddressBookTests
    {
        /// <summary>
        /// Fills both fields and clicks add. The list comes back in ordinal order, where '2' sorts
        /// before '_', as the assert after four adds shows.
        /// </summary>
        private static void Add(Form form, string name, string dial)
        {
            Find<TextBox>(form, "nameTextBox").Text = name;
            Find<TextBox>(form, "dialTextBox").Text = dial;
            Click(form, "addButton");
        }

        private static void Search(Form form, string text)
        {
            Find<TextBox>(form, "searchTextBox").Text = text;
            Click(form, "searchButton");
        }

        [Fact]
        public void EntriesAreAddedFoundChangedDeletedAndChosen()
        {
            Init();
            File.Delete(Settings.DatFilePath);
            using (MainForm mainForm = new MainForm(CopyTiffs("page1.tif")))
            {
                mainForm.Show();
                using (new Dialogs(form => form is DialReferenceForm, form =>
                {
                    Label count = Find<Label>(form, "countLabel");
                    // The label reads entries shown / entries in all.
                    Assert.Equal("0 / 0 件", count.Text);
                    Add(form, "Tanaka_1", "03-1111");
                    Add(form, "Tanaka21", "03-2121");
                    Add(form, "Sato%", "03-2222");
                    Add(form, "O'Brien", "03-3333");
                    Assert.Equal(new[] { "O'Brien", "Sato%", "Tanaka21", "Tanaka_1" }, ListItems(form, "nameListBox"));
                    Assert.Equal("4 / 4 件", count.Text);

                    // Jet's LIKE: '_' and '%' in the search are taken literally, a quote is doubled.
                    Search(form, "a_1");
                    // If '_' were a wildcard, "a_1" would also match the name ending in 21.
                    Assert.Equal(new[] { "Tanaka_1" }, ListItems(form, "nameListBox"));
                    Search(form, "o%");
                    Assert.Equal(new[] { "Sato%" }, ListItems(form, "nameListBox"));
                    Assert.Equal("1 / 4 件", count.Text);
                    // Adding while a search is active keeps the filter, so one entry is shown out
                    // of five.
                    Add(form, "Ito", "03-4444");
                    Assert.Equal("1 / 5 件", count.Text);
                    // A name is kept once, whether it is added or an entry is renamed to it.
                    using (Dialogs refused = new Dialogs(DialogResult.OK))
                    {
                        // The second add of an existing name is refused with a warning, and the
                        // total stays at 5.
                        Add(form, "Ito", "03-4445");
                        Assert.Equal("同じ名称の宛先が既に登録されています。", refused.Texts.Single());
                    }
                    Assert.Equal("1 / 5 件", count.Text);
                    Search(form, "'b");
                    Assert.Equal(new[] { "O'Brien" }, ListItems(form, "nameListBox"));

                    // An empty search shows every entry again, so the rename below is checked
                    // against the whole list.
                    Search(form, "");
                    Find<ListBox>(form, "nameListBox").SelectedItem = "Sato%";
                    Assert.Equal("03-2222", Find<TextBox>(form, "dialTextBox").Text);
                    Find<TextBox>(form, "nameTextBox").Text = "Abe";
                    Find<TextBox>(form, "dialTextBox").Text = "03-5555";
                    // Update renames the selected entry and replaces its dial. The list is sorted
                    // again, and the renamed entry stays selected.
                    Click(form, "updateButton");
                    Assert.Equal(new[] { "Abe", "Ito", "O'Brien", "Tanaka21", "Tanaka_1" }, ListItems(form, "nameListBox"));
                    Assert.Equal("Abe", Find<ListBox>(form, "nameListBox").SelectedItem);
                    Find<TextBox>(form, "nameTextBox").Text = "Ito";
                    using (new Dialogs(DialogResult.OK))
                    {
                        // Renaming onto an existing name is refused. The read-back through a fresh
                        // controller below shows the entry kept its dial.
                        Click(form, "updateButton");
                    }
                    Assert.Equal("03-5555", new DialReferenceController((DialReferenceForm)form).SelectDialByName("Abe"));

                    Find<ListBox>(form, "nameListBox").SelectedItem = "Tanaka21";
                    using (new Dialogs(DialogResult.No))
                    {
                        // Answering No to the delete prompt keeps all five entries.
                        Click(form, "deleteButton");
                    }
                    Assert.Equal("5 / 5 件", count.Text);
                    using (new Dialogs(DialogResult.Yes))
                    {
                        Click(form, "deleteButton");
                    }
                    Assert.Equal(new[] { "Abe", "Ito", "O'Brien", "Tanaka_1" }, ListItems(form, "nameListBox"));
                    Assert.Equal("4 / 4 件", count.Text);

                    // Update on a name that has no entry throws rather than changing nothing.
                    Assert.Throws<DialReferenceException>(() => new DialReferenceController((DialReferenceForm)form).Update("Nobody", "Nobody", "0"));

                    Find<ListBox>(form, "nameListBox").SelectedItem = "O'Brien";
                    Click(form, "selectButton");
                }))
                {
                    // Opens the address book, where the handler above runs. Choosing an entry
                    // there fills the send window's dial and destination name.
                    Click(mainForm, "selectDestButton");
                }
                Assert.Equal("03-3333", mainForm.ProcedureText);
                Assert.Equal("O'Brien", Find<TextBox>(mainForm, "destNameTextBox").Text);

                // The entries are kept in the user's TGDRIVER.DAT for the next start.
                using (DialReferenceForm again = new DialReferenceForm(mainForm))
                {
                    again.Show();
                    Assert.Equal(new[] { "Abe", "Ito", "O'Brien", "Tanaka_1" }, ListItems(again, "nameListBox"));
                }
            }
        }
    }
}
