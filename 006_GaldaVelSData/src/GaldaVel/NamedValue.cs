namespace GaldaVel
{
    /// <summary>
    /// A name and its value, as kept in a persistent object's properties.
    /// </summary>
    public class NamedValue
    {
        public NamedValue()
        {
        }

        public NamedValue(string name, object value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }
}
