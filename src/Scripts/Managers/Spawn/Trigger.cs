using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Tracks tagged colliders inside this trigger volume and tells subscribed elevators when an
/// encounter starts (0) and ends (1).
/// </summary>
public class Trigger : MonoBehaviour
{
    public bool enterTrigger;
    public bool exitTrigger;
    List<Elevator> subscribed;
    /// <summary>
    /// Only colliders whose tag matches one of these are tracked.
    /// </summary>
    public string[] Tags = {"Player"}; //make sure to add any other tags you want to use here
    [SerializeField] List<Collider> inside;

    Coroutine cActive;

    // Start is called before the first frame update
    void Start()
    {
        subscribed = new List<Elevator>();
        inside = new List<Collider>();

        cActive = null;
        
        enterTrigger = false;
        exitTrigger = false;
    }

    /// <summary>
    /// Index 0 clears enterTrigger, and 1 clears exitTrigger. Any other value changes nothing.
    /// </summary>
    public void ResetTrigger(int index)
    {
        if (index == 0)
            enterTrigger = false;
        else if (index == 1)
            exitTrigger = false;
    }

    //register that something has entered the box
    private void OnTriggerEnter(Collider other)
    {
        bool find = false;

        foreach (string t in Tags)
        {
            find = other.tag == t;
            if (find)
                break;
        }

        if (find)
        {
            inside.Add(other); //add it to the insides set
            if (cActive == null) 
                cActive = StartCoroutine(NullCheck()); //start null checking coroutine if its not already going
            foreach (Elevator rec in subscribed)
            {
                // Sent for every matching collider that enters, even when others are already
                // inside.
                SendMessage(rec, 0); //send message 0 to whatever is subscribed to this trigger //start the encounter
                
            }
        }
    }

    //register that something has exited the box
    private void OnTriggerExit(Collider other)
    {
        bool find = false;

        foreach (string t in Tags)
        {
            find = other.tag == t;
            if (find)
                break;
        }

        if (find)
        {
            inside.Remove(other); //remove it from the insides set
            // The end message goes out only when the last tracked collider has left.
            if (inside.Count == 0)
            {
                foreach (Elevator rec in subscribed)
                {
                    //exit both at the same time
                    SendMessage(rec, 1); //send message 1 to whatever is subscribed to this trigger //end the encounter
                }
                StopCoroutine(cActive);
                cActive = null;
            }
        }
    }

    //any object can subscribe
    public void Subscribe(Elevator rec)
    {
        subscribed.Add(rec);
    }

    //send message using the messageType encoding
    public void SendMessage(Elevator rec, int MessageType)
    {
        rec.GetMessage(MessageType);
    }

    // this can be used to avoid situations where things are destroyed before they exit through the entrace properly
    // basically, there's no limit on how long you take to get out (so you have to avoid killing yourself while you're in)
    private IEnumerator NullCheck(){
        while(true){
            int size = inside.Count;

            // Removing an entry shifts the later entries down. Stepping i and size back makes sure
            // the shifted entry is still checked.
            for (int i = 0; i < size; i++) {
                
                // A destroyed Collider compares equal to null in Unity. Inactive objects are
                // dropped as well, so they no longer keep the encounter open.
                if (inside[i] == null || !inside[i].gameObject.activeSelf) {
                    // object got destroyed (probably) //remove it from insides
                    inside.RemoveAt(i);
                    i--;
                    size--;
                }
            }

            //cover the edge case where the entire insides set was removed this way
            if (inside.Count == 0)
            {
                foreach (Elevator rec in subscribed)
                {
                    
                    SendMessage(rec, 1); //end the encounter
                }

                // Cleared so the next entry starts a fresh check loop.
                cActive = null;
                yield break; //destroy this coroutine (because its not needed anymore)
            }

            yield return null; //wait a frame, to make sure objects do get destroyed when expected
        }

    }
}
