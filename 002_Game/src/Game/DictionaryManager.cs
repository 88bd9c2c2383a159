/*
 * Reads name/value pairs from the dictionary config into a map when Init runs. Translate returns
 * the mapped value, or the key itself when the key has no entry.
 */
namespace Game
{
	using System.Xml;
	using System.Collections.Generic;

	public class DictionaryManager : IManager
	{
		Dictionary<string,string> dict;
		public void Init()
		{
			UnityEngine.TextAsset text = Game.resource.GetConfig("dictionary");
			if (text == null)
			{
				UnityEngine.Debug.LogError("dictionary data not exist");
				return;
			}
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.LoadXml(text.text);
			}
			catch(System.Exception ex)
			{
				UnityEngine.Debug.LogError("dictionary data parse failed:" + ex.ToString());
				return;
			}
			
			dict = new Dictionary<string, string>();
			try
			{
				XmlNodeList nodes = xmlDoc.GetElementsByTagName("dictionarys");
				foreach(XmlNode xroot in nodes)
				{
					for(XmlNode xn = xroot.FirstChild;xn != null; xn = xn.NextSibling)
					{
						// Add throws on a repeated name; the catch then stops reading, and earlier
						// pairs are kept.
						dict.Add(xn.Attributes["name"].Value, xn.Attributes["value"].Value);
					}
				}
			}
			catch(System.Exception ex)
			{
				UnityEngine.Debug.LogError("dictionary data load failed:" + ex.ToString());
			}
		}
		
		/// <summary>
		/// Needs a successful Init first; a key with no entry comes back unchanged, so an
		/// untranslated key shows as raw text.
		/// </summary>
		public string Translate(string k)
		{
			if (dict.ContainsKey(k))
			{
				return dict[k];
			}
			else
				return k;
		}
	}
}
