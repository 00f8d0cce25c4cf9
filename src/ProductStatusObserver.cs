/*
 * Routes product events to registered listeners, each tied to one product id, so a notification
 * reaches only the entries whose Id equals prodInfo.id. The same listener may be added more than
 * once and is then called once per entry. Listeners must not add or remove entries from inside a
 * callback, because the foreach loops throw when the list changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProductStatusObserver
{
//Class will handle the set or unset for various types of observers 
	List<ObserverInfo> observers = new List<ObserverInfo>();
	
	public ProductStatusObserver ()
	{
	}

	public void AddObserver(IProductEvents observer,int id)
	{
		observers.Add (new ObserverInfo(observer,id));
	}

	public void RemoveObserver(IProductEvents observer,int id)
	{
		// Both the listener and the id must match; if nothing does, an error is logged and Remove
		// leaves the list unchanged.
		ObserverInfo observerfound = observers.Find(obj=>(observer==obj.Observer && id==obj.Id));
		if(observerfound==null)
		{
				Debug.LogError("Observer doesnt exist on the list");
		}

		observers.Remove(observerfound);
	}

	public void NotifyProductUpdated(ProductInfo prodInfo,E_UpdateReason reason)
	{
		foreach (ObserverInfo observer in observers) 
		{
			if(observer.Id == prodInfo.id)
			{
				observer.Observer.OnProductUpdated(prodInfo,reason);
			}
		}
	}

	public void NotifyPurchaseFailed(ProductInfo prodInfo,E_FailReason reason)
	{
			foreach (ObserverInfo observer in observers) 
		{
			if(observer.Id == prodInfo.id)
			{
				observer.Observer.OnPurchaseFailed(prodInfo,reason);
			}
		}
	}

	public void NotifyLeveledMaxLevelAchieved(ProductInfo prodInfo)
	{
			foreach (ObserverInfo observer in observers) 
		{
			if(observer.Id == prodInfo.id)
			{
				observer.Observer.OnLeveledMaxLevelAchieved();
			}
		}
	}

//class that handles the entries for the list
	class ObserverInfo
	{
		public ObserverInfo(IProductEvents observer, int id)
		{
				Observer = observer;
				Id = id;
		}

		public IProductEvents Observer{ get; set; }
		public int Id{ get; set; }
	}
}
