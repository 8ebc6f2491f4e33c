using System;
using System.Collections.Generic;
using System.Text;
using System.DirectoryServices;
using System.IO;

namespace ADTool
{
    /// <summary>
    /// Holds the four search inputs as text; nothing is queried until UserPropertyDictionary is
    /// read, and every read runs a fresh search against the directory.
    /// </summary>
    internal struct ActiveDirectorySearcher
    {
        string _ObjClass;
        string _SearchType;
        string _ObjToSearch;
        string _Domain;
        public ActiveDirectorySearcher(string ObjClass, string SearchType, string ObjToSearch, string Domain)
        {
            _ObjClass = ObjClass;
            _SearchType = SearchType;
            _ObjToSearch = ObjToSearch;
            _Domain = Domain;
        }
        private string GetDomain()
        {
            return "LDAP://" + _Domain;
        }
        private string GetObjectClass()
        {
            return _ObjClass;
        }
        private string GetObjectToSearch()
        {
            return _ObjToSearch;
        }
        private string GetSearchTypeString()
        {
            return _SearchType;
        }

        //Escapes characters that would change the structure of an LDAP filter. Wildcards are kept.
        private static string EscapeFilterValue(string value)
        {
            // Null or empty input is returned unchanged, so the filter then carries an empty value
            // at that spot.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // Each backslash, parenthesis or NUL becomes its hex escape, e.g. "a(b" turns into
            // "a\28b"; '*' is left alone, so a value containing it still matches as a wildcard.
            StringBuilder escaped = new StringBuilder();
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\':
                        escaped.Append("\\5c");
                        break;
                    case '(':
                        escaped.Append("\\28");
                        break;
                    case ')':
                        escaped.Append("\\29");
                        break;
                    case '\0':
                        escaped.Append("\\00");
                        break;
                    default:
                        escaped.Append(ch);
                        break;
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Builds a filter of the form (&amp;(objectClass=X)(Type=Value)) and keeps only the first
        /// matching entry, with every attribute it returned.
        /// </summary>
        private Dictionary<string, ResultProperty> GetActiveDirectoryDictionary()
        {
            //These variables are used to set up a property list and then assign them to the PropertyDictionary.
            Dictionary<string, ResultProperty> PropertyDictionary = new Dictionary<string,ResultProperty>(); //Creating a Dictionary to hold props for user accounts.
            //Instead of using the DirectoryEntry class, we're using Directory Services, which has better search functionality.
            //The entry and the searcher are disposed however the search ends.
            using (DirectoryEntry SearchRoot = new DirectoryEntry(GetDomain()))
            using (DirectorySearcher Searcher = new DirectorySearcher(SearchRoot))
            {
                // ServerTimeLimit and ClientTimeout both cap the lookup at 3000 ms (3 seconds); a slow
                // or unreachable domain controller ends the search instead of hanging the form.
                Searcher.ServerTimeLimit = new TimeSpan(0, 0, 0, 0, 3000); //Time limit set for server < 3 seconds.
                Searcher.ClientTimeout = new TimeSpan(0, 0, 0, 0, 3000);  //Time limit set for client < 3 seconds.
                Searcher.PageSize = 1000; //Page size set to 1000. Ability to retrieve TONS of records in x amount of pagesize.
                Searcher.SizeLimit = 100000; //Total amount of records we want to retrieve. We'll limit it to 1 lakh for now.
                //We're using the filter here to look for objects based on the request.
                //The object's properties are pulled on the basis of what we're looking for. If the Filter says Username then we search AD by Username.
                Searcher.Filter = "(&(objectClass=" + EscapeFilterValue(_ObjClass) + ")" + "(" + EscapeFilterValue(_SearchType) + "=" + EscapeFilterValue(_ObjToSearch) + "))";
                //FindAll finds all of the information based on the filter. If you're looking for one record (object). Use FindOne.
                //Before trying to find Account Info from AD. Make sure you have a valid Username.
                SearchResult ResultObjProperties = Searcher.FindOne(); //Find's One Object in AD
                //No matching object gives an empty dictionary.
                if (ResultObjProperties == null)
                {
                    return PropertyDictionary;
                }
                //Assigning the properties of the Found Object to the collection.
                foreach (string ObjProps in ResultObjProperties.Properties.PropertyNames) //Grab All Properties of the Searched Object in AD
                {
                    // Attributes with several values are copied into an object array, one value
                    // becomes a single object and zero values are stored as null, so callers must
                    // check which form each ResultProperty holds.
                    if (ResultObjProperties.Properties[ObjProps].Count > 1)
                    {
                        List<object> cList = new List<object>();
                        foreach (object coll in ResultObjProperties.Properties[ObjProps])
                        {
                            cList.Add(coll);
                        }
                        PropertyDictionary.Add(ObjProps, new ResultProperty(cList.ToArray()));
                    }
                    else if (ResultObjProperties.Properties[ObjProps].Count == 1)
                    {
                        PropertyDictionary.Add(ObjProps, new ResultProperty(ResultObjProperties.Properties[ObjProps][0]));
                    }
                    else
                    {
                        PropertyDictionary.Add(ObjProps, new ResultProperty(null));
                    }
                }
            }
            return PropertyDictionary;

        }

        /// <summary>
        /// Re-queries the directory on each get, so cache the result when reading it more than
        /// once.
        /// </summary>
        public Dictionary<string, ResultProperty> UserPropertyDictionary
        {
            get { return GetActiveDirectoryDictionary(); }
        }
        public string DomainString
        {
            get { return GetDomain(); }
        }
        public string ObjectClassString
        {
            get { return GetObjectClass(); }
        }
        public string ObjectToSearchString
        {
            get { return GetObjectToSearch(); }
        }
        public string SearchTypeString
        {
            get { return GetSearchTypeString(); }
        }
    }
}
