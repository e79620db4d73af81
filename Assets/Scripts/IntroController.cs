/*
 * Runs the intro screen. A black plane fades out over 1.2 s. From 12 s the game logo and version
 * line fade in over one second. A ticker line built from a text asset then scrolls across the
 * bottom, or after 20 s the game controller is told the intro is over and the intro objects are
 * destroyed. All layout is scaled from a 960×720 design and recomputed when the resolution
 * changes.
 */
using System.IO;
using UnityEngine;

public class IntroController : MonoBehaviour {
    public GameObject black;                // Black Plane vorne
    public Texture speedboatChallange;              // Powerboat Challenge Logo
    public GUIStyle        textArial28;

    public TextAsset    textInfo;
    /// <summary>
    /// Seconds the ticker needs to cross one screen width.
    /// </summary>
    public float        lauftextSpeed = 12.0f;

    private GameController gameController;
    private Variables variables;
    private string lauftext;
    private float zoom;
    private int screenWidth;
    private int screenHeight;
    private bool lauftextActive = false;
    private Vector2 lauftextSize;
    private float lauftextStartzeit;
    private float lauftextDauer;
    private float startzeit;
    private float color = 0.0f;
    private float alpha = 0.0f;



    private void Awake () 
    {
        GameObject gameControllerObject = GameObject.FindWithTag("GameController");
        if (gameControllerObject != null)  gameController = gameControllerObject.GetComponent<GameController>();
        if (gameController == null)  Debug.Log("Cannot find 'GameController' script");
    }



    private void Start () 
    {
        GameObject variablesObject = GameObject.FindWithTag("Variables");
        if (variablesObject != null)  variables = variablesObject.GetComponent<Variables>();
        if (variables == null)  Debug.Log("Cannot find 'Variables' script");

        startzeit = Time.time;
        black.renderer.material.color = new Color(color, color, color, alpha);

        InfoParser();       // textInfo einparsen und lauftext erstellen

        InitSize();

        // Info mode starts the ticker at 12 s; otherwise the intro ends at 20 s.
        if (variables.gameInfo)                 // infoBericht
            Invoke("InfoStart", 12.0f);         // textInfo starten nach 12 sek. Lauftext
        else
            Invoke("IntroFinished", 20.0f);
    }



    private void InitSize ()
    {
        screenWidth = Screen.width;             // zum merken 16:10 usw.
        screenHeight = Screen.height;

        // The smaller factor keeps the design inside the screen. Example: 1920×1080 gives 2.0 and
        // 1.5, so zoom is 1.5 and the font is 42.
        float zoomWidth = Screen.width / 960.0f;               // vorgabe design ist mit 960x720 px gestaltet
        float zoomHeight = Screen.height / 720.0f;              // jetzige Auflösung

        if (zoomWidth < zoomHeight)             // kleinster Faktor wird genommen
            zoom = zoomWidth;
        else 
            zoom = zoomHeight;

        textArial28.fontSize = (int)Mathf.Round(28 * zoom);      // temp. Skalierung

        lauftextSize = textArial28.CalcSize(new GUIContent(lauftext));
        // Scaled so the text travels screen width plus its own width. Example: width 960 and text
        // 1920 px give (960 + 1920) / 960 × 12 = 36 s.
        lauftextDauer = (screenWidth + lauftextSize.x) / screenWidth * lauftextSpeed;             // Lauftext Gesamtdauer
    }



    private void Update () 
    {
        // Keeps font size, text size and ticker duration in step with a changed resolution.
        if (Screen.width != screenWidth || Screen.height != screenHeight)       // Auflösung wurde geändert
            InitSize();


        float dauer = Time.time - startzeit;                                    // System Dauer
        if (dauer >= 1.2f)
            black.renderer.enabled = false;
        else
        {
            // Alpha runs from 1 to 0 over 1.2 s, and then the plane is hidden.
            alpha = 1.0f - dauer / 1.2f;                                        // Black Plane ausblenden
            black.renderer.material.color = new Color(color, color, color, alpha);
        }
    }



    private void OnGUI ()
    {
        float dauer = Time.time - startzeit;

        if (dauer >= 12.0f)                     // textInfo einblenden
        {
            if (dauer >= 13.0f)
                alpha = 1.0f;
            else
                alpha = (dauer - 12.0f) / 1.0f;

            string ausgabe = "Version ";
            if (variables.gameAdmin)
                ausgabe = "Admin Version ";
            else if (variables.gameDemo)
                ausgabe = "Demo Version ";
            textArial28.alignment = TextAnchor.UpperRight;
            GUI.color = new Color(1, 1, 1, alpha);
            GUI.DrawTexture(new Rect(Screen.width - 716.0f * zoom, Screen.height / 2.0f - 64.0f * zoom, 615.0f * zoom, 172.0f * zoom), speedboatChallange);            
            GUI.Label(new Rect(Screen.width - 716.0f * zoom, Screen.height / 2.0f + 140 * zoom, 600 * zoom, 32 * zoom), ausgabe + variables.gameVersion.ToString("#0.00"), textArial28);
            
            if (lauftextActive)
            {
                dauer = Time.time - lauftextStartzeit;
                if (dauer > lauftextDauer)
                    lauftextActive = false;
                else
                {
                    // Equals elapsed / duration. The label slides from x = screenWidth to x =
                    // -textWidth, so it enters on the right and fully leaves on the left.
                    float prozent = 1.0f - (lauftextDauer - dauer) / lauftextDauer;
                    float xPos = screenWidth - (screenWidth + lauftextSize.x) * prozent;
                    textArial28.alignment = TextAnchor.UpperLeft;
                    GUI.color = Color.white;                                        
                    GUI.Label(new Rect(xPos, screenHeight - lauftextSize.y  - 24.0f * zoom, lauftextSize.x, lauftextSize.y), lauftext, textArial28);
                }
            }

        }
    }



    private void InfoParser ()
    {
        lauftext = string.Empty;

        using (StringReader sr = new StringReader(textInfo.text))
        {
            while (true)
            {
                string zeile = sr.ReadLine();

                if (zeile == null)          // keine Zeile
                    break;
                // Replaces three HTML entities in the text asset with their characters.
                zeile = zeile.Replace("&uuml;", "ü").Replace("&aacute;", "á").Replace("&copy;", "©");

                if (zeile.Length > 0)
                {
                    // Non-empty lines are joined into one line with "   -   " between them; blank
                    // lines are skipped.
                    if (lauftext != string.Empty)
                        lauftext += "   -   ";
                    lauftext += zeile;
                }
            }
        }
    }



    private void InfoStart ()
    {
        lauftextStartzeit = Time.time;              // starten nach 12 sek.
        lauftextActive = true;
    }



    private void IntroFinished ()
    {
        // Notifies the game controller before the black plane and this intro object are destroyed.
        gameController.GameIntroFinished();
        Destroy(black);
        Destroy(gameObject);
    }
}
