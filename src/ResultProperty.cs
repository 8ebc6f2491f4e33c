namespace ADTool
{
    /// <summary>
    /// One attribute's value as found: an object[] when it has several values, the one value,
    /// or null when it has none.
    /// </summary>
    internal class ResultProperty
    {
        object _Value;
        public ResultProperty(object Value)
        {
            _Value = Value;
        }
        public object Value
        {
            get { return _Value; }
        }
    }
}
