/*
 * Keeps an in-memory list of gift accessories per car, held by a lazily created singleton. Entries
 * are loaded from the stored gift string for a car and queried by car, by category or by exact
 * match. They are removed both from the list and from the stored string.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftManager 
{
	//=============================
	//	singleton
	//=============================
	private static GiftManager g_instance;
	public static GiftManager Instance
	{
		get	{
			if(g_instance == null) {
				g_instance = new GiftManager();
			}
			return g_instance;
		}
	}

	List<sGift> _lista = new List<sGift>();

	public GiftManager()
	{
		
	}
	
	public void AddAccesory(eCar car,eAccesory accesory, int index)
	{
		sGift gift = new sGift(); 
		gift.Car = car;
		gift.Accesory = accesory;
		gift.Index = index;

		_lista.Add(gift);
	}

	/// <summary>
	/// Each stored entry is one digit of accessory id followed by two digits of index, separated by
	/// '#'; e.g. "305#" gives accessory 3, index 5. The car's earlier entries are replaced.
	/// </summary>
	public void GetGiftsFromPreferences(eCar car)
	{
		_lista.RemoveAll(g => g.Car == car);
		char[] splitter = new char[] {Common.ConstantGiftNumeral};
		string gifts = Configuration.Instance.getGiftsForCar(car);
		string[] res = gifts.Split(splitter);
		foreach(string giftstr in res)
		{
			if(giftstr.Length > 0)
			{
				string accesorystr = giftstr.Substring(0,1);
				// Substring(1,2) needs at least three characters, so each non-empty entry must
				// carry the full one-digit plus two-digit form.
				string indexstr = giftstr.Substring(1,2);
				AddAccesory(car, (eAccesory)int.Parse(accesorystr), int.Parse(indexstr));
			}
		}
	}

	public void DeleteGiftInPreferences(eCar car,eAccesory accesory,int index)
	{
		string gifts = Configuration.Instance.getGiftsForCar(car);
		// The token is rebuilt in the stored form; for example, accessory 3 with index 5 gives
		// "305" plus the separator, and Replace drops every copy of it.
		string replaceString = ((int)accesory).ToString() + index.ToString("00") + Common.ConstantGiftNumeral;
		string resultString = gifts.Replace(replaceString, string.Empty);
		// The key is the gift prefix followed by the car number padded to two digits; for example,
		// car 7 gives the suffix "07".
		string carIndex = Common.ConstantGiftR + ((int)car).ToString("00");
		PlayerPrefs.SetString(carIndex, resultString);
		Delete(car,accesory,index);
	}

	public bool Exist(eCar car,eAccesory accesory,int index)
	{
		bool exist = false;
		foreach(sGift gift in _lista)
		{
			// The whole list is scanned even after a match.
			if(gift.Car == car && gift.Accesory == accesory && gift.Index == index)  exist = true;
		}
		return exist;
	}

	public void Delete(eCar car,eAccesory accesory,int index)
	{
		int length = _lista.Count;
		int i = 0;
		bool get = false;
		while(i<length && !get)
		{
			if(_lista[i].Car == car)
			{
				if(_lista[i].Accesory == accesory)
				{
					if(_lista[i].Index == index)
					{
						// Only the first matching entry is removed, because the loop stops once
						// one is found.
						_lista.Remove(_lista[i]);
						get = true;
					}
				}
			}
			i++;
		}
	}

	public bool isGiftFromCategory(eCar car,eAccesory accesory)
	{
		int length = _lista.Count;
		int i = 0;
		bool isNewGift = false;
		while(i < length && !isNewGift)
		{
			if(_lista[i].Car == car)
			{
				if(_lista[i].Accesory == accesory) isNewGift = true;
			}
			i++;
		}
		
		return(isNewGift);
	}

	public bool isGift(eCar car)
	{
		int length = _lista.Count;
		int i = 0;
		bool isNewGift = false;
		while(i < length && !isNewGift)
		{
			if(_lista[i].Car == car)
			{
				isNewGift = true;
			}
			i++;
		}
		
		return(isNewGift);
	}

}
