/*
 * Holds label strings: Select and Edit come from field initializers, the rest from the
 * constructor.
 */
using UnityEngine;

public class Text
{
	public string Select = "Select";
	public string Edit = "Edit";

    public string laps;
    public string boats;
    public string races;
    public string victories;
    public string[] difficulty;
    

	public Text ()
	{
        laps = "laps";
        boats = "boats";
        races = "races";
        victories = "victories";
        // Five names, indexed 0 to 4 in the listed order.
        difficulty = new string[5] { "easy", "standard", "difficult", "hard", "extreme" };
    }
}
