/*
 * Tests the search in two ways, against one fixed directory address. One way fills the window's
 * fields and clicks Search, then reads back the list rows. The other calls ActiveDirectorySearcher
 * directly and checks the raw attribute values.
 */
using System.Windows.Forms;
using Xunit;

namespace ADTool.Tests
{
    //Runs against the directory stand-in that stubs/directory/start.sh starts.
    public class SearchTests
    {
        const string Domain = "127.0.0.1:10389/dc=adtool,dc=test";

        static void Search(MainForm Window, string ObjToSearch)
        {
            // PerformClick raises Click only when the button can be selected, which requires the
            // form to be shown.
            Window.Show();
            Window.ObjClassBox.Text = "user";
            Window.SearchTypeBox.Text = "sAMAccountName";
            Window.ObjToSearchBox.Text = ObjToSearch;
            Window.DomainBox.Text = Domain;
            Window.SearchButton.PerformClick();
        }

        /// <summary>
        /// Returns the Value column of the first row whose Property column matches, or null if no
        /// row does.
        /// </summary>
        static string Row(MainForm Window, string Property)
        {
            foreach (ListViewItem Item in Window.PropertyList.Items)
            {
                if (Item.Text == Property)
                {
                    // SubItems[0] is the item's own text, which is the Property column.
                    return Item.SubItems[1].Text;
                }
            }
            return null;
        }

        static object Found(string ObjClass, string SearchType, string ObjToSearch, string Property)
        {
            // The tests look up keys in lower case (memberof, samaccountname), even though the
            // search type is given as sAMAccountName.
            return new ActiveDirectorySearcher(ObjClass, SearchType, ObjToSearch, Domain).UserPropertyDictionary[Property].Value;
        }

        [Fact]
        public void WindowListsTheAttributesOfTheUserFound()
        {
            MainForm Window = new MainForm();
            Search(Window, "jdoe");
            Assert.Equal("John Doe", Row(Window, "cn"));
            // A multi-valued attribute appears as its values joined by "; ", in the same order as
            // the array checked below.
            Assert.Equal("cn=Staff,dc=adtool,dc=test; cn=Admins,dc=adtool,dc=test", Row(Window, "memberof"));
        }

        [Fact]
        public void FilterEscapesParenthesesAndKeepsWildcards()
        {
            // Parentheses in the value are matched literally, and a trailing * still acts as a
            // wildcard.
            Assert.Equal("Build(01)", Found("computer", "cn", "Build(01)", "cn"));
            Assert.Equal("Jane Roe", Found("user", "sAMAccountName", "jro*", "cn"));
        }

        [Fact]
        public void SeveralValuesComeAsArrayAndOneValueAsItself()
        {
            Assert.Equal(new object[] { "cn=Staff,dc=adtool,dc=test", "cn=Admins,dc=adtool,dc=test" }, Found("user", "sAMAccountName", "jdoe", "memberof"));
            Assert.Equal("jdoe", Found("user", "sAMAccountName", "jdoe", "samaccountname"));
        }

        [Fact]
        public void NoMatchShowsMessageAndWindowSearchesAgain()
        {
            MainForm Window = new MainForm();
            // Checks the searcher itself returns no entries, so the window's message can only come
            // from the empty-list branch.
            Assert.Empty(new ActiveDirectorySearcher("user", "sAMAccountName", "nobody", Domain).UserPropertyDictionary);
            Search(Window, "nobody");
            Assert.Equal("No matching object found.", Window.MessageLabel.Text);
            Assert.Empty(Window.PropertyList.Items);
            Search(Window, "jdoe");
            // The second click clears the earlier message.
            Assert.Equal("", Window.MessageLabel.Text);
            Assert.Equal("John Doe", Row(Window, "cn"));
        }
    }
}
