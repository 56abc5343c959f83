/*
 * Watches a set of scene objects and, once all of them are gone, destroys its own GameObject and
 * fires the Triggerer components on it. At start it can remove a random number of the set, so only
 * part of it has to be cleared. The emptiness check runs about once a second rather than every
 * frame. The triggers fire only when the set was cleared, not when the object is destroyed for
 * other reasons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ObjectSetChecker : MonoBehaviour
{
    public int randomlyDestroySomeAtStart = 0;

    float nextSecondlyUpdateTime;
    bool isSetCleared = false;
    public GameObject[] objects;    

    // Start is called before the first frame update
    void Start()
    {
        nextSecondlyUpdateTime = Time.time + 1f;

        int countDestroyed = 0;
        int countAlive = 0;
        foreach (GameObject o in objects)
        {
            if (o)
            {
                countAlive++;
            }
        }
        // Random removal runs only when more live objects exist than are to be removed, so the
        // loop always finds enough targets.
        if(randomlyDestroySomeAtStart > 0 && countAlive > randomlyDestroySomeAtStart)
        {
            // Destroy is deferred to the end of the frame, so removed objects still test as alive
            // in this loop. This array keeps one slot from being counted twice.
            bool[] isDestroyed = new bool[objects.Length];

            while (countDestroyed < randomlyDestroySomeAtStart)
            {
                int index = Random.Range(0, objects.Length);
                GameObject go = objects[index];
                if(go && !isDestroyed[index])
                {
                    Destroy(go);
                    isDestroyed[index] = true;
                    countDestroyed++;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (nextSecondlyUpdateTime < Time.time)
        {
            SecondlyUpdate();
        }
    }

    void SecondlyUpdate()
    {
        nextSecondlyUpdateTime = Time.time + 1f;

        bool isAnyOneLeft = false;
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i])
            {
                isAnyOneLeft = true;
            }
        }

        if (!isAnyOneLeft)
        {
            isSetCleared = true;
            Destroy(this.gameObject);
        }
    }

    void OnDestroy()
    {
        if (!isSetCleared)
        {
            return;
        }
        Triggerer[] triggerers = GetComponents<Triggerer>();
        foreach (Triggerer tr in triggerers)
        {
            tr.Perform();
        }
    }
}
