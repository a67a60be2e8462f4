// Stand-in for TriInspector.TriDropdownItem/TriDropdownList (TriInspector): labelled values an inspector dropdown offers.
using System.Collections.Generic;

namespace TriInspector
{
    public class TriDropdownItem<T>
    {
        public string Text;
        public T Value;
    }

    public class TriDropdownList<T> : List<TriDropdownItem<T>>
    {
        public void Add(string text, T value) => Add(new TriDropdownItem<T> { Text = text, Value = value });
    }
}
