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
        /// Accepts every address, whatever FilterText holds.
        /// </summary>
        public bool Accepts(string s)
        {
            return true;
        }

    }
}
