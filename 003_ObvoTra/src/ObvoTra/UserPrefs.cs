/*
 * Keeps a string key/value preference store mirrored to server-side user data, with an int view
 * over the strings. Until LoadData fills the store and marks it initialized, reads return their
 * defaults and writes are ignored. Each write marks its entry Changed. LateUpdate periodically
 * calls Save, which sends only Changed entries and moves them to Saving, then to Idle or back to
 * Changed depending on the server reply.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ObvoTra
{
	public class UserPrefs : MonoBehaviour
	{
		private static UserPrefs _refrence;
		/// <summary>
		/// Keyed by the preference name with the "EPrefs_" prefix stripped.
		/// </summary>
		private Dictionary<string, UserPrefsData> Datas;
		private bool isInited = false;
		public bool IsInited { get { return isInited; } }

		public event Action OnInit;

		/// <summary>
		/// Counts writes since the last Save. It only decides whether the periodic sync needs to
		/// run.
		/// </summary>
		private int changeCount = 0;

		public static UserPrefs Instance
		{
			get
			{
				return _refrence;
			}
		}

		public float SyncingTime = 2.0f;
		private float _timer;
		private void Awake()
		{
			_refrence = this;
		}

		private void Start()
		{
			Datas = new Dictionary<string, UserPrefsData>();
			changeCount = 0;
		}

		private void OnDestroy()
		{
			Save();
		}

		public string GetString(string key, string defaultValue = "")
		{
			if (!IsInited)
			{
				return defaultValue;
			}
			if (Datas.ContainsKey(key))
			{
				return Datas[key].Value;
			}
			return defaultValue;
		}

		public void SetString(string key, string value)
		{
			if(!IsInited)
			{
				return ;
			}
			if (Datas.ContainsKey(key))
			{
				Datas[key].Change(value);
			}
			else
			{
				UserPrefsData data = new UserPrefsData();
				data.Key = key;
				data.Change(value);
				Datas.Add(key, data);
			}
			changeCount++;
		}
	
		public int GetInt(string key, int defaultValue = 0)
		{
			if (!IsInited)
			{
				return defaultValue;
			}
			if (Datas.ContainsKey(key))
			{
				return Datas[key].ParseInt(defaultValue);
			}
			return defaultValue;
		}

		public void SetInt(string key, int value)
		{
			if (!IsInited)
			{
				return;
			}
			if (Datas.ContainsKey(key))
			{
				Datas[key].Change(value.ToString());
			}
			else
			{
				UserPrefsData data = new UserPrefsData();
				data.Key = key;
				data.Change(value.ToString());
				Datas.Add(key, data);
			}
			changeCount++;
		}

		/// <summary>
		/// Only ids starting with "EPrefs_" belong to this store, and all others are skipped.
		/// Loaded entries are set to Idle, so they are not sent back on the next Save.
		/// </summary>
		public void LoadData(UserData.ValueData[] datas)
		{
			string temp = "";
			for (int i = 0; i < datas.Length; i++)
			{
				
				if(datas[i].Id.StartsWith("EPrefs_"))
				{
					temp = datas[i].Id.Replace("EPrefs_", "");
					if (Datas.ContainsKey(temp))
					{
						Datas[temp].Load(datas[i].Data);
					}
					else
					{
						UserPrefsData data = new UserPrefsData();
						data.Key = temp;
						data.Load(datas[i].Data);
						Datas.Add(temp, data);
					}

				}
				
			}
			isInited = true;

			// These writes come after isInited is set, because SetString ignores writes before
			// that. They mark the device details as Changed, and the Save that follows sends them.
			SetString("Device", SystemInfo.deviceModel);
			SetString("OS", SystemInfo.operatingSystem);
			SetString("DeviceID", SystemInfo.deviceUniqueIdentifier);
			Save();
			if (OnInit != null)
				OnInit();
		}

		public void Save()
		{
			
			changeCount = 0;

			string temp = "";
			List<UserData.ValueData> data = new List<UserData.ValueData>();
			foreach (var k in Datas)
			{
				// Only Changed entries are sent, so entries still Saving from an earlier call are
				// not resent.
				if (k.Value.CurrentState == UserPrefsData.State.Changed)
				{
					data.Add(new UserData.ValueData("EPrefs_" + k.Key, k.Value.GetSaveData()));
					k.Value.Saving();
				}
			}
			if (data.Count > 0)
			{
				UserData.Instance.SetValues(data, (result) =>
				{
					// On failure the entries return to Changed so a later Save retries them. On
					// success, Saved turns only entries still in Saving back to Idle.
					if (result)
					{
						for (int i = 0; i < data.Count; i++)
						{
							temp= data[i].Id.Replace("EPrefs_", "");
							Datas[temp].Saved();
						}
					}
					else
					{
						for (int i = 0; i < data.Count; i++)
						{
							temp = data[i].Id.Replace("EPrefs_", "");
							Datas[temp].CurrentState = UserPrefsData.State.Changed;
						}
					}
				});
			}
		}

		private void LateUpdate()
		{
			if (isInited)
			{
				_timer += Time.deltaTime;
				// With SyncingTime 2 and 0.5 s frames, the timer is 2.0 after four frames, which
				// is not greater, so the check first runs on the fifth frame at 2.5.
				if (_timer > SyncingTime)
				{
					_timer = 0;
					if (changeCount > 0)
					{
						Save();
					}
				}
			}
		}
	}


	/// <summary>
	/// State flow: a local Change sets Changed, Save moves it to Saving, and a server
	/// acknowledgment returns a Saving entry to Idle. Load sets Idle directly.
	/// </summary>
	public class UserPrefsData
	{
		public enum State
		{
			Idle,
			Saving,
			Changed
		}
		public State CurrentState = State.Idle;

		/// <summary>
		/// ObscuredString from the anti-cheat library keeps the value obscured in memory while
		/// converting to and from string.
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredString Key;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredString Value;

		public void Load(string value)
		{
			Value = value;
			CurrentState = State.Idle;
		}

		public void Change(string value)
		{
			Value = value;
			CurrentState = State.Changed;
		}

		public string GetSaveData()
		{
			return Value;
		}

		public void Saving()
		{
			CurrentState = State.Saving;
		}

		public void Saved()
		{
			// A value changed again while it was being saved stays Changed for the next sync.
			if (CurrentState == State.Saving)
				CurrentState = State.Idle;
		}

		/// <summary>
		/// Returns defaultValue when the stored text is not an int, for example "12a".
		/// </summary>
		public int ParseInt(int defaultValue=0)
		{
			int temp = 0;
			if (int.TryParse(Value, out temp))
			{
				return temp;
			}
			return defaultValue;
		}
	}

}
