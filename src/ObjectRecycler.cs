/*
 * Keeps a pool of clones of one prefab under a parent transform, each clone expected to carry an
 * AudioSource, and treats an active clone as in use. nextFree hands out the first inactive clone,
 * or instantiates a new one when none is left, so the pool grows but never shrinks. Freeing resets
 * the AudioSource settings, clears the tag and deactivates the clone, and lookups by clip name or
 * tag scan only active clones. Each handout or release raises onObjectRecylerChanged with the
 * available and total counts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ObjectRecycler
{
    /// <summary>
    /// Receives the inactive count and the pool size, for example 3 and 5 when two clones are in
    /// use.
    /// </summary>
    public delegate void ObjectRecylerChangedEventHandler(int available, int total);

    private List<GameObject> objectList;
    private GameObject objectToRecycle;
	private Transform parentNode;

	
	
    /// <summary>
    /// Pre-creates totalObjectsAtStart inactive clones; with zero the pool starts empty and
    /// nextFree fills it on demand.
    /// </summary>
    public ObjectRecycler(GameObject go, int totalObjectsAtStart,Transform parentTranform) 
    {
        objectList = new List<GameObject>(totalObjectsAtStart);
        objectToRecycle = go;
		parentNode = parentTranform;
        for (int i = 0; i < totalObjectsAtStart; i++)
        {
            GameObject obj = GameObject.Instantiate(go) as GameObject;
			obj.transform.parent = parentNode; 
			obj.gameObject.active = false;
            objectList.Add(obj);
        }
    }

    public event ObjectRecylerChangedEventHandler onObjectRecylerChanged;
 	


    /// <summary>
    /// Returns the first active clone whose clip name matches exactly, or null when there is none.
    /// </summary>
    public GameObject getRunningInstanceByClipName(string clipName)
    {
        var foundObject = objectList.Where(item => item.active && item.GetComponent<AudioSource>().clip.name == clipName).FirstOrDefault();
        if (foundObject != null)
            return foundObject;
        else return null;
    }
    
	
    /// <summary>
    /// Each read activates and returns a clone, so two reads claim two clones. With all 4 clones
    /// active, a read instantiates a fifth and the event reports 0 available of 5.
    /// </summary>
    public GameObject nextFree
    {
        get
        {
            var nextFree = objectList.Where(item => item.active == false).FirstOrDefault();
            if (nextFree == null)
            {
                nextFree = GameObject.Instantiate(objectToRecycle) as GameObject;
				nextFree.transform.parent = parentNode;
                objectList.Add(nextFree);
            }
            nextFree.active = true;
            fireRecyledEvent();
            return nextFree;
		}
	}
	
	
    /// <summary>
    /// Releases only active clones whose AudioSource has stopped, and leaves the ones still playing
    /// claimed.
    /// </summary>
    public void AutoReleaseAll()
    {
        var foundObject = objectList.Where(item => item.active == (true));
        if (foundObject != null)
        {
            foreach (var obj in foundObject)
            {
                if (!obj.GetComponent<AudioSource>().isPlaying)
                    freeObject(obj);
            }
        }
    }

    /// <summary>
    /// Resets looping, play-on-awake, volume and clip so the next user starts from defaults, and
    /// resets the tag so tag-based calls skip this clone.
    /// </summary>
    public void freeObject(GameObject objectToFree)
    {
        objectToFree.GetComponent<AudioSource>().loop = false;
        objectToFree.GetComponent<AudioSource>().playOnAwake = false;
        objectToFree.GetComponent<AudioSource>().volume = 0;
        objectToFree.GetComponent<AudioSource>().clip = null;
        objectToFree.tag = "Untagged";
        objectToFree.gameObject.active = false;
        fireRecyledEvent();
    }

    public bool isObjectInUse(string clipName)
    {
        var foundObject = objectList.Where(item => item.active && item.GetComponent<AudioSource>().clip.name == clipName).FirstOrDefault();
        if (foundObject != null)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Stops and frees every active clone playing clipName, not only the first one.
    /// </summary>
    public void freeSimilarInstances(string clipName)
    {
        var foundObject = objectList.Where(item => item.active && item.GetComponent<AudioSource>().clip.name == clipName);
        if (foundObject != null)
        {
            foreach (var obj in foundObject)
            {
                obj.GetComponent<AudioSource>().Stop();
                freeObject(obj);
            }
        }
    }
    public void freeWithTag(string tag)
    {
        var foundObject = objectList.Where(item => item.active && item.tag == tag);
        if (foundObject != null)
        {
            foreach (var obj in foundObject)
            {
                obj.GetComponent<AudioSource>().Stop();
                freeObject(obj);
            }
        }
    }

	
    public void freeAll()
    {

        var foundObject = objectList.Where(item => item.active == (true));
        if (foundObject != null)
        {
            foreach (var obj in foundObject)
            {
                obj.GetComponent<AudioSource>().Stop();
                freeObject(obj);
            }
        }

    }

    /// <summary>
    /// Changes only active clones, since released clones get volume 0 anyway.
    /// </summary>
    public void ChangeVolumeForRunningInstancesWithTag(string tag, float vol)
    {
        var foundObject = objectList.Where(item => item.active && item.tag == tag);
        if (foundObject != null)
        {
            foreach (var obj in foundObject)
            {
                obj.GetComponent<AudioSource>().volume = vol;
            }
        }
    }

    /// <summary>
    /// Counts are computed only when there is a subscriber.
    /// </summary>
    private void fireRecyledEvent()
    {
        if (onObjectRecylerChanged != null)
        {
            var Available = objectList.Where(item => item.active == false);
            onObjectRecylerChanged(Available.Count(),objectList.Count);
        }
    }

}
