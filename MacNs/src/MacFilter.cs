namespace MacNs
{
    public class MacFilter 
    {
        private string _Filter;

        public string FilterText
        {
            get { return _Filter; } 
            set { _Filter = value; }  
        }

        /// <summary>
        /// Accepts every MAC name when FilterText is empty, and else the names that match it as a
        /// regular expression.
        /// </summary>
        public bool Accepts(string s)
        {
            return string.IsNullOrEmpty(_Filter) || System.Text.RegularExpressions.Regex.IsMatch(s, _Filter);
        }

    }
}
