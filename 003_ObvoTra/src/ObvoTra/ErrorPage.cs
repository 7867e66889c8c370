/*
 * Shows and hides an error panel; OnRetryClick hides it and then raises OnRetry, which Session
 * handles by running Connect again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace ObvoTra
{
	public class ErrorPage : MonoBehaviour
	{
		[SerializeField] private GameObject _obj;
		[SerializeField] private Text _desc;

		public event Action OnRetry;
		public void Active(string desc)
		{
			_obj.SetActive(true);
		}
		public void Deactive()
		{
			_obj.SetActive(false);
		}

		public void OnRetryClick()
		{
			_obj.SetActive(false);
			OnRetry?.Invoke();
		}
	}
}
