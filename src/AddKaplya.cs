/*
 * Counts particle hits on objects not named Plane and stores the count in the name of the object
 * tagged counter. Renaming that object to -1 resets the count. While hits keep arriving,
 * VentilSource is off and MoetGO's AudioSource is on. Update sets the alpha of the hit object's
 * first child three levels down to 1 - Counter/130.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class AddKaplya : MonoBehaviour
{
    int Counter;
    GameObject coll;
    AudioClip moet;
    public GameObject ventil;
    AudioSource VentilSource;
    public GameObject MoetGO;
    public GameObject counter;
    int prevCounter;


    // Use this for initialization
    void Start()
    {

        VentilSource = ventil.GetComponent<AudioSource>();
        moet = Resources.Load("Sounds/VODA_MOET") as AudioClip;
    }

    private void OnParticleCollision(GameObject collider)
    {
        if (collider.name != "Plane")
        {
            coll = collider;
            if (GameObject.FindWithTag("counter").name == "-1")
            {

                Counter = 0;
            }
            Counter++;
            VentilSource.enabled = false;
            if (!MoetGO.GetComponent<AudioSource>().enabled)
                MoetGO.GetComponent<AudioSource>().enabled = true;

            GameObject.FindWithTag("counter").name = Counter.ToString();

        }
    }

    GameObject gryaz;
    GameObject child;
    GameObject grandchild;
    GameObject g3;

    // Update is called once per frame
    void Update()
    {
        // No new collisions since the last frame means hits have stopped, so the audio switches
        // back.
        if (prevCounter == Counter)
        {
            MoetGO.GetComponent<AudioSource>().enabled = false;
            VentilSource.enabled = true;
        }

        prevCounter = Counter;

        if (coll)
        {

            float countPercentage = Counter;
            // The counter field's name is checked here as well, so -1 also clears this frame's
            // fade.
            if (counter.name == "-1")
            {
                Counter = 0;

                countPercentage = 0;
            }

            if (coll.gameObject)
            {
                child = coll.gameObject.transform.GetChild(0).gameObject;
            }

            if (child)
            {
                grandchild = child.transform.GetChild(0).gameObject;
            }

            if (grandchild)
            {
                gryaz = grandchild.transform.GetChild(0).gameObject;
            }
            if (gryaz)
            { 
                Color colorCur = gryaz.GetComponent<Renderer>().material.color;
                // For example, 65 hits give alpha 0.5, and from 130 hits on the alpha is 0 or
                // below.
                colorCur.a = (1 - countPercentage / 130f);
                gryaz.GetComponent<Renderer>().material.color = colorCur;
                coll = null;
            }
        }
    }
}
