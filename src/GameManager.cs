/*
 * Holds a lazily found singleton and a WorldLoaded flag that fires OnWorldLoaded only when the
 * flag changes to true.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	private static GameManager _instance;

	public static bool cheats;

	private bool worldLoaded = false;

	public bool WorldLoaded
	{
		get => worldLoaded;
		set
		{
			if (value != worldLoaded)
			{
				worldLoaded = value;

				if (worldLoaded == true)
				{
					OnWorldLoaded();
				}
			}
		}
	}

	/// <summary>
	/// Starts with an empty delegate so it can be invoked without a null check.
	/// </summary>
	public System.Action OnWorldLoaded = delegate { };


	public static GameManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameManager>();
			}

			return _instance;
		}
	}

	void Awake()
	{
		if (Utils.CheckSingleton(_instance, this))
			_instance = this;
	}
}
