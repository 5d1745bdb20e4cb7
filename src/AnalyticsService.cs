/*
 * Sends usage events to Unity Analytics through one singleton. Screens, deep links and exceptions
 * each go out as a custom event with a fixed name. Every TrackEvent overload ends in
 * Analytics.CustomEvent under the given event name, and a plain value is wrapped in a dictionary
 * under the key "value". Category and sub-category arguments are passed down through the
 * overloads, but neither one reaches the event.
 */
using System;
using System.Collections.Generic;
using Beldero.Utils;

using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsService : GlobalSingletonBehaviour<AnalyticsService>
{
	/// <summary>
	/// These fill in the category arguments for the shorter TrackEvent overloads.
	/// </summary>
	private string _defaultCategory = "Default";
	private string _defaultSubCategory = "Default";

    public void SetUserIdentity(string userId)
    {
		Analytics.SetUserId(userId);
    }

    public void TrackScreen(string screenName)
	{
        Dictionary<string, object> eParams = new Dictionary<string, object>();
        eParams.Add("value", screenName);
        Analytics.CustomEvent("Location", eParams);
    }

    public void TrackDeeplink(string deeplink)
	{
        Dictionary<string, object> eParams = new Dictionary<string, object>();
        eParams.Add("value", deeplink);
        Analytics.CustomEvent("Deeplink", eParams);
    }

    public void TrackTransaction(string productId, string transactionId, decimal price, string currencyCode)
    {
    }

    public void TrackTransactionError(string productId, string error)
    {
    }

    public void TrackException(System.Exception e)
    {
        Dictionary<string, object> eParams = new Dictionary<string, object>();
        // Only the message, the type name and the stack trace are sent; inner exceptions are not
        // included.
        eParams.Add("message", e.Message);
        eParams.Add("type", e.GetType().Name);
        eParams.Add("stackTrace", e.StackTrace);
        Analytics.CustomEvent("Error", eParams);
    }

    public void TrackEvent(string eventCategory, string eventSubCategory, string eventName, IDictionary<string, object> args)
    {
        // args is passed on unchanged, so the caller's dictionary becomes the event's parameter
        // set.
        Analytics.CustomEvent(eventName, args);
	}
	
	public void TrackEvent(string eventCategory, string eventName, IDictionary<string, object> args)
	{
		TrackEvent(eventCategory, _defaultSubCategory, eventName, args);
	}
	
	public void TrackEvent(string eventName, IDictionary<string, object> args)
	{
		TrackEvent(_defaultCategory, _defaultSubCategory, eventName, args);
	}
	
    public void TrackEvent(string eventCategory, string eventSubCategory, string eventName, string value)
    {
        // The string becomes the single parameter "value"; the long overloads below do the same
        // with a number, e.g. TrackEvent("Level", 3) sends event Level with value 3.
        Dictionary<string, object> eParams = new Dictionary<string, object>();
        eParams.Add("value", value);
        Analytics.CustomEvent(eventName, eParams);
    }
	
    public void TrackEvent(string eventCategory, string eventName, string value)
	{
		TrackEvent(eventCategory, _defaultSubCategory, eventName, value);
	}

    public void TrackEvent(string eventName, string value)
	{
		TrackEvent(_defaultCategory, _defaultSubCategory, eventName, value);
	}

    public void TrackEvent(string eventCategory, string eventSubCategory, string eventName, long value)
    {
        Dictionary<string, object> eParams = new Dictionary<string, object>();
        eParams.Add("value", value);
        Analytics.CustomEvent(eventName, eParams);
    }

    public void TrackEvent(string eventCategory, string eventName, long value)
	{
		TrackEvent(eventCategory, _defaultSubCategory, eventName, value);
	}

    public void TrackEvent(string eventName, long value)
	{
		TrackEvent(_defaultCategory, _defaultSubCategory, eventName, value);
	}

	public void Run()
	{
		// Only writes a log line showing that the service was reached.
		Debug.Log("AnalyticsService is runed.");
	}

	protected override void DoAwake()
	{
	}
}
