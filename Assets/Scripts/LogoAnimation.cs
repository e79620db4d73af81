/*
 * Fades out a logo made of six parts while moving the scene's ambient light from a dim logo level
 * back to the game level. After an optional delay, each part's alpha falls from 1 to 0 over 1.2 s,
 * and the ambient light is interpolated over the same span. The ambient light is then restored and
 * the object destroyed. In info mode the object is removed at once.
 */
using UnityEngine;

public class LogoAnimation : MonoBehaviour {
    public GameObject   background;                 // GameObject1      TV Hintergrund
    public GameObject   alreRex;                      // GameObject2
    public GameObject   water1;                     // GameObject3
    public GameObject   water2;                     // GameObject4
    public GameObject   water3;                     // GameObject5    
    public GameObject   entertainment;              // GameObject6
    public float        verzoegerung;               // optionale Wartezeit

    private bool active = true;

    private float startzeit;
    private float alpha;
    private float ambient;
    private float colorBackground;
    private float colorLogo = 0.94117653f;
    private float colorEntertainment = 1.0f;
    private float colorAmbientGame;
    private float colorAmbientLogo = 0.20000002f;

        
    private void Awake ()
    {
        // bei Info sofort entfernen

        GameObject variablesObject = GameObject.FindWithTag("Variables");

        if (variablesObject != null)
        {
            Variables variables = variablesObject.GetComponent<Variables>();
            // In info mode the logo is skipped, and active stays false so the ambient light is
            // left as it is.
            if (variables.gameInfo)                  // kein Logo
            {
                active = false;
                Destroy(gameObject);
            }
        }

        if (active)                             // Save Ambient
        {
            // Only the red channel is saved, and it is restored as a grey in all three channels.
            colorAmbientGame = RenderSettings.ambientLight.r;
            RenderSettings.ambientLight = new Color (colorAmbientLogo, colorAmbientLogo, colorAmbientLogo);
        }
    }


        
    private void Start () 
    {
        // The fade starts verzoegerung seconds after Start.
        startzeit = Time.time + verzoegerung;
    }



    private void Update () 
    {
        if (startzeit < Time.time)
        {
            float dauer = Time.time - startzeit;                       // Dauer des Logo hinter dem TV

            if (dauer >= 1.2f)                                  // taucht in 1,2 sek. langsam ab
            {
                RenderSettings.ambientLight = new Color (colorAmbientGame, colorAmbientGame, colorAmbientGame);         //Ambient Light für Game
                Destroy(gameObject);
            }
            else
            {
                // Example: 0.6 s into the fade, alpha is 0.5 and the ambient is halfway, 0.2 +
                // (game − 0.2) × 0.5.
                alpha = 1.0f - dauer / 1.2f;
                background.renderer.material.color = new Color (colorBackground, colorBackground, colorBackground, alpha);
                alreRex.renderer.material.color = new Color (colorLogo, colorLogo, colorLogo, alpha);
                water1.renderer.material.color = new Color (colorLogo, colorLogo, colorLogo, alpha);
                water2.renderer.material.color = new Color (colorLogo, colorLogo, colorLogo, alpha);
                water3.renderer.material.color = new Color (colorLogo, colorLogo, colorLogo, alpha);
                entertainment.renderer.material.color = new Color (colorEntertainment, colorEntertainment, colorEntertainment, alpha);

                ambient = colorAmbientLogo + (colorAmbientGame - colorAmbientLogo) * dauer / 1.2f;            // von Logo zu Game
                RenderSettings.ambientLight = new Color (ambient, ambient, ambient);
            }
        }
    }
}
