/*
 * Lazily creates one shared instance of the derived type the first time Instance is read.
 */
using UnityEngine;

public abstract class AbstractSingleton<S> where S : AbstractSingleton<S>, new()
{
	public static S Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new S();
			}
			return _instance;
		}
	}
	protected AbstractSingleton() {}
	
	private static S _instance;
}
