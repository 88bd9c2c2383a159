// Stand-in for the SimpleJSON plug-in: parsing is handed on to System.Text.Json (JsonDocument).
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }
    }

    /// <summary>
    /// One value of a parsed document. Indexing a key or a position that is not there gives an
    /// empty node (its Value is ""), never null and never an exception.
    /// </summary>
    public class JSONNode
    {
        private readonly JsonElement m_Element;
        private readonly bool m_Exists;

        private JSONNode()
        {
        }

        internal JSONNode(JsonElement element)
        {
            m_Element = element;
            m_Exists = true;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (m_Exists && m_Element.ValueKind == JsonValueKind.Object && aKey != null && m_Element.TryGetProperty(aKey, out child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode();
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (m_Exists && m_Element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < m_Element.GetArrayLength())
                {
                    return new JSONNode(m_Element[aIndex]);
                }
                return new JSONNode();
            }
        }

        /// <summary>
        /// A string's text, a number's or a literal's JSON text; "" for objects, arrays and missing nodes.
        /// </summary>
        public string Value
        {
            get
            {
                if (!m_Exists)
                {
                    return "";
                }
                switch (m_Element.ValueKind)
                {
                    case JsonValueKind.String:
                        return m_Element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                    case JsonValueKind.Null:
                        return m_Element.GetRawText();
                    default:
                        return "";
                }
            }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public override string ToString()
        {
            return m_Exists ? m_Element.GetRawText() : "";
        }
    }
}
