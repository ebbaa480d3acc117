/*
 * Holds English and Spanish UI strings in two hashtables keyed by the same names. When the
 * component wakes it picks one from the device's system language, and lookups are served from the
 * chosen table. The tables are filled in the constructor, so they exist before Awake runs. Lookups
 * go through defaultUi, which refers to the chosen table object rather than a copy of it.
 */
using System.Collections;
using UnityEngine;


public class UIHashtableLang : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Awake with the device language, so any value set in the Inspector is not used
    /// for the choice.
    /// </summary>
    public SystemLanguage OSLang;
    /// <summary>
    /// Starts as an empty table until Awake picks the device language's table, English for any
    /// language other than Spanish.
    /// </summary>
    Hashtable defaultUi;
    /// <summary>
    /// Shared with defaultUi by reference once chosen, so entries added to it later also appear in
    /// lookups.
    /// </summary>
    public Hashtable UiTextTutorialENG ;
    public Hashtable UiTextTutorialESP ;

    /// <summary>
    /// Only builds data and touches no Unity API; Awake, not this, selects the language.
    /// </summary>
    public UIHashtableLang() {
        defaultUi = new Hashtable();


        // This table also serves every language that has no case of its own.
        UiTextTutorialENG = new Hashtable();
        // Hashtable.Add throws ArgumentException on a repeated key, so each key may appear only
        // once per table.
        UiTextTutorialENG.Add("Step1", "Your stampede will run automatically");
        UiTextTutorialENG.Add("Step2", "Tap the screen to jump");
        UiTextTutorialENG.Add("Step3", "Hold tap to make a higher jump");
        UiTextTutorialENG.Add("Step4", "Hold tap and tap again to make a double jump");
        UiTextTutorialENG.Add("Step5", "Collect three of the same fruit to get a new animal");
        UiTextTutorialENG.Add("Step6", "A different fruit won't give you a new animal");
        UiTextTutorialENG.Add("Loading", "Loading...");
        UiTextTutorialENG.Add("TapToPlay", "Tap to play");
        UiTextTutorialENG.Add("Store", "STORE");
        // Continue and ContinuePause are separate keys, so the two prompts can differ in wording
        // and case in each language.
        UiTextTutorialENG.Add("Continue", "CONTINUE?");
        UiTextTutorialENG.Add("ContinuePause", "Continue");
        UiTextTutorialENG.Add("Pause", "PAUSE");
        UiTextTutorialENG.Add("Reward", "REWARDS");
        UiTextTutorialENG.Add("Options", "OPTIONS");
        UiTextTutorialENG.Add("WatchVideo", "Watch a video");
        UiTextTutorialENG.Add("Equip", "EQUIP");
        UiTextTutorialENG.Add("Buy", "Buy");
        UiTextTutorialENG.Add("Claim", "Claim");
        UiTextTutorialENG.Add("Double", "Double reward");
        UiTextTutorialENG.Add("Distance", "Distance");
        UiTextTutorialENG.Add("RateUs", "Rate us");
        UiTextTutorialENG.Add("ExitGame", "Exit Game");
        UiTextTutorialENG.Add("Menu", "Menu");
        UiTextTutorialENG.Add("Contact", "Contact");
        // Only the unit label changes with language; this class converts no distance value.
        UiTextTutorialENG.Add("DistanceUnit", "Yds");
        UiTextTutorialENG.Add("MSG_LoseMinion", "WATCH OUT!");
        UiTextTutorialENG.Add("MSG_PowJump", "FLY!");
        UiTextTutorialENG.Add("MSG_PowInvulnerability", "RAMPAGE!");
        UiTextTutorialENG.Add("MSG_StartReady", "READY");
        UiTextTutorialENG.Add("MSG_StartGo", "GO!");
        UiTextTutorialENG.Add("MSG_Match", "COMBO!");
        UiTextTutorialENG.Add("MSG_Win", "WON!");
        // These values end with a space, which is returned as part of the string.
        UiTextTutorialENG.Add("LoadingLevel", "Loading ");
        UiTextTutorialENG.Add("Level", "Level ");
        UiTextTutorialENG.Add("Endless", "Endless mode ");
        UiTextTutorialENG.Add("StoreBundle1", "Pug with coins");
        // Eight notification strings, notif1 to notif8, with the same numbering in both tables.
        UiTextTutorialENG.Add("notif1", "Ready, Set, Stampede!, come along and run with us!");
        UiTextTutorialENG.Add("notif2", "Collect all the animals, score points and survive for as long as you can!");
        UiTextTutorialENG.Add("notif3", "What are you waiting for?, get in here and start a stampede!");
        UiTextTutorialENG.Add("notif4", "Don't keep us waiting, let's start a rampage!");
        UiTextTutorialENG.Add("notif5", "Hey, you still there?, Join our stampede , let's go!");
        UiTextTutorialENG.Add("notif6", "It's been a while, come and play with us!");
        UiTextTutorialENG.Add("notif7", "Animals are loose in the city!, join them!");
        UiTextTutorialENG.Add("notif8", "Crazy combinations of animals, make your own and run in the city!");

        // Uses the same keys as the English table; a key present in only one table returns null
        // when the other language is active.
        UiTextTutorialESP = new Hashtable();
        UiTextTutorialESP.Add("Step1", "Tu estampida corre automáticamente");
        UiTextTutorialESP.Add("Step2", "Presiona la pantalla para brincar");
        UiTextTutorialESP.Add("Step3", "Mantén presionada la pantalla para brincar más alto");
        UiTextTutorialESP.Add("Step4", "Mantén presionada y vuelve a presionar la pantalla para hacer un doble brinco");
        UiTextTutorialESP.Add("Step5", "Colecciona 3 de la misma fruta para obtener un nuevo animal");
        UiTextTutorialESP.Add("Step6", "Una fruta diferente no te da un nuevo animal");
        UiTextTutorialESP.Add("Loading", "Cargando...");
        UiTextTutorialESP.Add("TapToPlay", "Presiona para jugar");
        UiTextTutorialESP.Add("Store", "TIENDA");
        UiTextTutorialESP.Add("Continue", "¿CONTINUAR?");
        UiTextTutorialESP.Add("ContinuePause", "Continuar");
        UiTextTutorialESP.Add("Pause", "PAUSA");
        UiTextTutorialESP.Add("Reward", "PREMIOS");
        UiTextTutorialESP.Add("Options", "OPCIONES");
        UiTextTutorialESP.Add("WatchVideo", "Ver un video");
        UiTextTutorialESP.Add("Equip", "ESCOGER");
        UiTextTutorialESP.Add("Buy", "Comprar");
        UiTextTutorialESP.Add("Claim", "Reclamar");
        UiTextTutorialESP.Add("Double", "Doble premio");
        UiTextTutorialESP.Add("Distance", "Distanc¡a");
        UiTextTutorialESP.Add("RateUs", "Calíficanos");
        UiTextTutorialESP.Add("ExitGame", "Salir");
        UiTextTutorialESP.Add("Menu", "Menú");
        UiTextTutorialESP.Add("Contact", "Contacto");
        UiTextTutorialESP.Add("DistanceUnit", "Mts");
        UiTextTutorialESP.Add("MSG_LoseMinion", "¡TEN CUIDADO!");
        UiTextTutorialESP.Add("MSG_PowJump", "¡VUELA!");
        UiTextTutorialESP.Add("MSG_PowInvulnerability", "¡INVENCIBLE!");
        UiTextTutorialESP.Add("MSG_StartReady", "LISTO");
        UiTextTutorialESP.Add("MSG_StartGo", "¡FUERA!");
        // Same value as in the English table, but it still needs its own entry here for Spanish
        // lookups to return it.
        UiTextTutorialESP.Add("MSG_Match", "COMBO!");
        UiTextTutorialESP.Add("MSG_Win", "GANASTE!");
        UiTextTutorialESP.Add("LoadingLevel", "Cargando ");
        UiTextTutorialESP.Add("Level", "Nivel ");
        UiTextTutorialESP.Add("Endless", "Modo infinito ");
        UiTextTutorialESP.Add("StoreBundle1", "Pug con monedas");
        UiTextTutorialESP.Add("notif1", "¡En sus marcas, listos...Estampida!, ven y corre con nosotros!");
        UiTextTutorialESP.Add("notif2", "¡Colecciona a los animales, anota puntos y trata de sobrevivir el mayor tiempo posible!");
        UiTextTutorialESP.Add("notif3", "¿Que estás esperando?, ¡entra y comienza una estampida!");
        UiTextTutorialESP.Add("notif4", "No nos dejes esperando, ¡Comencemos un alboroto!");
        UiTextTutorialESP.Add("notif5", "Hey, ¿sigues ahí?. Unete a nuestra estampida, ¡vamos!");
        UiTextTutorialESP.Add("notif6", "Ha sido un largo rato, ven y juega con nosotros!");
        UiTextTutorialESP.Add("notif7", "¡Hay animales sueltos en la ciudad!, ¡unete a ellos!");
        UiTextTutorialESP.Add("notif8", "Combinaciones locas de animales, haz las tuya y corre en la ciudad!");
    }

    void Awake () {
        // Application.systemLanguage reports the device's language setting; only English and
        // Spanish are matched below.
        OSLang = Application.systemLanguage;
        // Runs once when the component wakes; a language change while running is not picked up,
        // since nothing else calls the private DetectLanguage.
        DetectLanguage(OSLang);
    }


    void DetectLanguage (SystemLanguage _OSLang) {
        // Languages other than the two handled fall back to English.
        switch (_OSLang) {

            // Listed separately although it gives the same result as the default branch.
            case SystemLanguage.English:
                defaultUi = UiTextTutorialENG;
                break;
            
            case SystemLanguage.Spanish:
                defaultUi = UiTextTutorialESP;
                break;

            default:
                defaultUi = UiTextTutorialENG;
                break;
        }
    }

    /// <summary>
    /// Returns null for a missing key, because the Hashtable indexer returns null and as string
    /// passes it through.
    /// </summary>
    public string GetUITextTutorial(string datakey) {
        // Keys are matched with case-sensitive string equality; a null key makes the Hashtable
        // indexer throw ArgumentNullException instead of returning null.
        return (defaultUi[datakey] as string);
    }


}
