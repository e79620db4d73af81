/*
 * A pickup box that removes itself at start if its bonus number already checks as set. On player
 * contact it calls GameGUI's Tagesbonus, sets and saves its bonus, then destroys itself.
 */
using UnityEngine;

public class TreasureBox : MonoBehaviour 
{
    public int bonusNr = 0;

    void Start()
    {
        Bonus bonus = new Bonus(true);
        if (bonus.CheckBonus(bonusNr))
            Destroy(gameObject);
    }
    
    void OnTriggerEnter(Collider other)
	{
        if (other.tag == "Player")
        {
            GameObject objGameGUI = GameObject.FindWithTag("GameGUI");
            // If no object is tagged GameGUI, nothing is awarded or saved and the box stays in
            // place.
            if (objGameGUI != null)
            {
                GameGUI gameGUI = objGameGUI.GetComponent<GameGUI>();
                gameGUI.Tagesbonus(0, 5000 );

                Bonus bonus = new Bonus(true);
                // bonusNr picks which bonus is marked; boxes sharing a number share one entry.
                bonus.SetBonus(bonusNr);
                bonus.SaveBonus();

                Destroy(gameObject);
            }
		}
	}
}
