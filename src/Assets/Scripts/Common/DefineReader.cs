/*
 * Loads the DefineConfig text resource into a lookup from section name and key to value, parsing
 * it on the first indexer read. Lines containing "[" open a section, and other lines are split on
 * "|" into a key and a value.
 */
using FrameWork;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using System;

public class DefineReader:Singleton<DefineReader>
{
	private bool isLoad = false;
	Dictionary<string,Dictionary<string,object>> defineDic = new Dictionary<string, Dictionary<string, object>> ();
	/// <summary>
	/// A missing section or key throws KeyNotFoundException. For a line "k|v|x", the stored value
	/// is the string "v".
	/// </summary>
	public object this[string key1,string key2]{
		get{
			
			// Load runs only once, because isLoad is set only after every line has been parsed.
			if( !isLoad )
				Load ();
			Debuger.Log (String.Format ("<color=red>defineDic[{0}][{1}] ={2}</color>",key1,key2,defineDic [key1] [key2]));
			return defineDic [key1] [key2];
		}
	}

		public void Load()
		{
			TextAsset defineTA = Resources.Load<TextAsset>( "DefineConfig" );
			byte[] bytes = Encoding.UTF8.GetBytes(defineTA.text);
			string currentKey = null;
			using (StreamReader sr = new StreamReader(new MemoryStream (bytes))) {
				string input;
				while ((input = sr.ReadLine ()) != null) {
					if (input.Contains ("[")) {
						// A header such as "[Define]" becomes "Define". Repeating a header
						// replaces that section's earlier entries with a fresh dictionary.
						currentKey = input.Trim ().Replace ("[", String.Empty).Replace ("]", String.Empty);

						defineDic [currentKey] = new Dictionary<string, object> ();
					} else {
						// Lines containing "--" anywhere are skipped, as are blank lines and lines
						// that come before the first header.
						if (input.Contains ("--")) {
							continue;
						}
						else{
							if (String.IsNullOrEmpty (input.Trim()) || String.IsNullOrEmpty (currentKey)) {
								continue;
							}
						}
						string[] arr = input.Split (new [] { '|' });
						// Add throws when a key repeats within one section, and a line with no "|"
						// throws on arr[1].
						defineDic [currentKey].Add (arr [0], arr [1]);					
					}
				}
				sr.Close ();
			}
			isLoad = true;
		}

}
