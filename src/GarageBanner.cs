/*
 * Shows the child banners one at a time, switching every transitionTime seconds. Init runs 0.1 s
 * after Start: it hides every child except the one named "vfx" and collects those children into
 * banners. ShowNextItem fades out the current banner and advances index. ItemCallback, passed to
 * Dectivate or called through Invoke, shows the banner at index, enables vfx and restarts the
 * timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageBanner : MenuBaseScreen {

	public List<FadeTransition> banners = new List<FadeTransition>();
	GameObject vfx;

	int index = 0;
	int max_index = 0;

	float transitionTime = 5f;
	float tempTime;

	void Start()
	{
		base.Start();
		tempTime = Time.time + transitionTime;
		// The children are gathered after a 0.1 s delay rather than in Start.
		Invoke("Init",0.1F);
	}

	void Init()
	{
		max_index = this.transform.childCount;
		for(int i=0;i < max_index;i++)
		{
			Transform sub = this.transform.GetChild(i);
			// Only a child named exactly "vfx" is treated as the effect; every other child needs a
			// FadeTransition.
			if(sub.name != "vfx")
			{
				FadeTransition itemTrans = sub.GetComponent<FadeTransition>() as FadeTransition;
				itemTrans.Dectivate(null,true);
				banners.Add( itemTrans );
			}
			else
			{
				vfx = sub.gameObject;
				vfx.SetActive(false);
			}
		}
		// Counts banners only, e.g. four children including "vfx" give 3.
		max_index = banners.Count;
		ShowNextItem();
	}

	void Update()
	{
		base.Update();
		if(!this.gameObject.activeInHierarchy)
			return;

		if(Time.time > tempTime)
		{
			ShowNextItem();
		}
	}

	void ShowNextItem()
	{
		if(banners.Count == 0) return;
		if(banners[index] != null)
		{
			if(banners.Count > 1)
			{
				// index moves past the banner being faded out, wrapping from 2 to 0 with three
				// banners, so that ItemCallback shows the next one.
				banners[index].Dectivate(ItemCallback,false);
				vfx.SetActive(false);
				tempTime = Time.time + transitionTime;
				++index;
				if(index >= max_index)
					index = 0;
			}
			else
			{
				// With one banner, index stays put and the same banner is shown again.
				vfx.SetActive(false);
				Invoke("ItemCallback",0.0F);
			}
		}
		else
		{
			// A destroyed banner is dropped and the cycle restarts at 0.
			banners.RemoveAt(index);
			max_index = banners.Count;
			index = 0;
			vfx.SetActive(false);
			Invoke("ItemCallback",0.0F);
		}

		if(banners.Count > 0)
		{
			// Drops destroyed banners at index so that ItemCallback finds a live one.
			while(banners[index] == null)
			{
				banners.RemoveAt(index);
				max_index = banners.Count;
				index = 0;
				if(banners.Count == 0)
					break;
			}
		}

	}

	void ItemCallback()
	{
		if(banners.Count == 0) return;

		if(banners[index] != null)
		{
			banners[index].gameObject.SetActive(true);
			banners[index].Activate(null,false);
		}

		if(banners.Count > 0)
			vfx.SetActive(true);

		tempTime = Time.time + transitionTime;
	}
}
