// Länderkennungen (ISO 3166-1 alpha-2, klein geschrieben) und ihr Index in MainMenu.flagIcon.
// Index 0 ist "keine Flagge" für eine unbekannte Kennung.
public class NationFlag {
	/// <summary>
	/// Each code's position plus one is its flag index, so the first entry maps to 1. The lookup
	/// scans the array linearly and does not depend on its order.
	/// </summary>
	private string[] laender = {
		"ad","ae","af","ag","ai","al","am","ao","ar","as","at","au","aw","az","ba","bb","bd","be","bf","bg","bh","bi","bj","bm","bn","bo",
		"br","bs","bt","bw","by","bz","ca","cd","cf","cg","ch","ci","ck","cl","cm","cn","co","cr","cu","cv","cy","cz","de","dj","dk","dm",
		"do","dz","ec","ee","eg","er","es","et","fi","fj","fm","fo","fr","ga","gb","gd","ge","gh","gi","gl","gm","gn","gq","gr","gt","gu",
		"gw","gy","hk","hn","hr","ht","hu","id","ie","il","in","iq","ir","is","it","jm","jo","jp","ke","kg","kh","ki","km","kn","kp","kr",
		"kw","ky","kz","la","lb","lc","li","lk","lr","ls","lt","lu","lv","ly","ma","mc","md","me","mg","mh","mk","ml","mm","mn","mo","mr",
		"ms","mt","mu","mv","mw","mx","my","mz","na","ne","ng","ni","nl","no","np","nr","nz","om","pa","pe","pg","ph","pk","pl","pr","ps",
		"pt","pw","py","qa","ro","rs","ru","rw","sa","sb","sc","sd","se","sg","si","sk","sl","sm","sn","so","sr","st","sv","sy","sz","tc",
		"td","tg","th","tj","tl","tm","tn","to","tr","tt","tv","tw","tz","ua","ug","us","uy","uz","va","vc","ve","vg","vi","vn","vu","ws",
		"ye","za","zm","zw"
	};

	public int FlagIndex(string land) {
		// A null code gets 0 (no flag) here, before Trim would throw on it.
		if (land == null) return 0;
		// Trimming and lower-casing let input such as " DE" match "de". IndexOf returns -1 when
		// the code is not in the array.
		int index = System.Array.IndexOf(laender, land.Trim().ToLowerInvariant());
		// Shifting by one maps a missing code (-1) to 0, "no flag"; "ad" at position 0 becomes 1,
		// and "ae" becomes 2.
		return index + 1;
	}
}
