/*
 * Two-level dictionary whose indexer creates an empty inner dictionary for an unknown outer key,
 * so chained writes like d[a][b] = v work.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> :
Dictionary<T1, Dictionary<T2, T3>> {

	public new Dictionary<T2, T3> this[T1 key]  {
		get  {
			if(!ContainsKey(key))
				Add(key, new Dictionary<T2, T3>());
			
			Dictionary<T2, T3> temp;
            TryGetValue(key, out temp);
			return temp;
		}
	}
	
	/// <summary>
	/// Returns false without adding an entry when the outer key is absent.
	/// </summary>
	public bool ContainsKey(T1 key1, T2 key2) {
		Dictionary<T2, T3> temp;
		TryGetValue(key1, out temp);
		if(temp == null) return false;
		return temp.ContainsKey(key2);
	}
};
