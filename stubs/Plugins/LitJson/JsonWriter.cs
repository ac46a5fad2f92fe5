// Stand-in for LitJSON's JsonWriter (third-party library, not here): writes JSON text for real, a comma
// between the members of an object, names and strings quoted and escaped, numbers in the invariant
// culture. ToString gives the text written so far.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;

namespace LitJson
{
    public class JsonWriter
    {
        readonly StringBuilder m_text = new StringBuilder();
        readonly Stack<bool> m_hasMembers = new Stack<bool>();

        public void WriteObjectStart()
        {
            m_text.Append('{');
            m_hasMembers.Push(false);
        }

        public void WriteObjectEnd()
        {
            m_hasMembers.Pop();
            m_text.Append('}');
        }

        public void WritePropertyName(string name)
        {
            if (m_hasMembers.Pop())
            {
                m_text.Append(',');
            }
            m_hasMembers.Push(true);
            m_text.Append(JsonConvert.ToString(name)).Append(':');
        }

        public void Write(string value) { m_text.Append(JsonConvert.ToString(value)); }
        public void Write(int value) { m_text.Append(value.ToString(CultureInfo.InvariantCulture)); }
        public void Write(float value) { m_text.Append(value.ToString("R", CultureInfo.InvariantCulture)); }

        public override string ToString() { return m_text.ToString(); }
    }
}
