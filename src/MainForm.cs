/*
 * Builds a window of four labelled text fields, a Search button, a message label and a two-column
 * list. A click passes the four field texts to ActiveDirectorySearcher and adds one list row per
 * entry of its UserPropertyDictionary. Every click first clears the list and the label, so nothing
 * from an earlier search stays. Any exception thrown during the search is caught, and its message
 * is shown in the label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ADTool
{
    /// <summary>
    /// The main window: the four search inputs, a Search button, and one row per attribute of the
    /// object found.
    /// </summary>
    internal class MainForm : Form
    {
        internal TextBox ObjClassBox;
        internal TextBox SearchTypeBox;
        internal TextBox ObjToSearchBox;
        internal TextBox DomainBox;
        internal Button SearchButton = new Button();
        internal ListView PropertyList = new ListView();
        internal Label MessageLabel = new Label();
        public MainForm()
        {
            Text = "ADTool";
            ClientSize = new Size(480, 420);
            ObjClassBox = AddField("Object class", 0);
            SearchTypeBox = AddField("Search by", 1);
            ObjToSearchBox = AddField("Value", 2);
            DomainBox = AddField("Domain", 3);
            SearchButton.Text = "Search";
            SearchButton.SetBounds(380, 10, 90, 25);
            SearchButton.Click += SearchButton_Click;
            // Pressing Enter in any field runs the same search as clicking the button.
            AcceptButton = SearchButton;
            MessageLabel.SetBounds(10, 120, 460, 20);
            PropertyList.SetBounds(10, 145, 460, 265);
            PropertyList.View = View.Details;
            PropertyList.Columns.Add("Property", 150);
            PropertyList.Columns.Add("Value", 300);
            // The labels and text boxes were already added by AddField, so only the remaining
            // controls are added here.
            Controls.AddRange(new Control[] { SearchButton, MessageLabel, PropertyList });
        }
        private TextBox AddField(string Caption, int Row)
        {
            Label FieldLabel = new Label();
            FieldLabel.Text = Caption;
            // Rows are 27 pixels apart, and each label sits 3 pixels below its box so the text
            // lines up. For example, row 3 puts the box at y=91 and its label at y=94, so the
            // fields end above the message label at y=120.
            FieldLabel.SetBounds(10, 13 + Row * 27, 90, 20);
            TextBox Field = new TextBox();
            Field.SetBounds(100, 10 + Row * 27, 270, 20);
            Controls.Add(FieldLabel);
            Controls.Add(Field);
            return Field;
        }
        //Lists the first matching object's attributes, or shows that none matched or why the search failed.
        private void SearchButton_Click(object sender, EventArgs e)
        {
            PropertyList.Items.Clear();
            MessageLabel.Text = "";
            try
            {
                ActiveDirectorySearcher Searcher = new ActiveDirectorySearcher(ObjClassBox.Text, SearchTypeBox.Text, ObjToSearchBox.Text, DomainBox.Text);
                foreach (KeyValuePair<string, ResultProperty> Prop in Searcher.UserPropertyDictionary)
                {
                    object Value = Prop.Value.Value;
                    //Several values are joined, one is shown as it is, none (null) as an empty cell.
                    string ValueText = Value is object[] ? string.Join("; ", (object[])Value) : Convert.ToString(Value);
                    PropertyList.Items.Add(new ListViewItem(new string[] { Prop.Key, ValueText }));
                }
                // An empty list here means the dictionary had no entries. The exception path skips
                // this check and shows the error text instead.
                if (PropertyList.Items.Count == 0)
                {
                    MessageLabel.Text = "No matching object found.";
                }
            }
            catch (Exception ex)
            {
                // Rows added before the throw stay in the list.
                MessageLabel.Text = ex.Message;
            }
        }
    }
}
