/*
 * Sends failures reported by the injected request queue to the server log, subscribing in Start
 * and unsubscribing in OnDestroy. Hash-check failures log the response's debug info. Other
 * failures log the response code and the exception message.
 */
using System;
using DraviBex.ServerClientUtils;
using S;
using UnityDI;
using UnityEngine;

namespace DraviBex.ServerLogClient
{
	public class ServerLogRequestQueueErrors : MonoBehaviour
	{
		[Dependency]
		private RequestQueue _requestQueue;

		protected virtual void Start()
		{
			// Injection fills the queue field and must run before the null check; if the field is
			// still null, no handler is attached.
			ContainerHolder.Container.BuildUp(this);
			if (_requestQueue == null)
			{
				Debug.LogError("RequestQueue is not found, can't log its errors");
				return;
			}
			_requestQueue.OnFailed += OnFailedRequest;
		}

		protected virtual void OnDestroy()
		{
			if (_requestQueue != null)
			{
				_requestQueue.OnFailed -= OnFailedRequest;
			}
		}

		private void OnFailedRequest(Response resp, Exception exception)
		{
			if (resp.ResponseCode == ResponseCode.HASH_CHECK_FAILED)
			{
				ServerLog.LogError("RequestQueue", "HASH_CHECK_FAILED: " + resp.DebugInfo);
			}
			else
			{
				ServerLog.LogError("RequestQueue", "Request failed: " + resp.ResponseCode + " " + exception.Message);
			}
		}
	}
}
