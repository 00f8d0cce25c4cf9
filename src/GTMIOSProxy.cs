/*
 * Exposes natively linked iOS functions through instance methods. Each public method forwards its
 * arguments to one function bound with DllImport("__Internal"), which resolves to code statically
 * linked into the iOS player. The calls work only in such a build, where those functions exist.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class GTMIOSProxy
{
	/// <summary>
	/// These externs are private, so callers go through the wrappers below.
	/// </summary>
	[DllImport("__Internal")]
	static extern private void _Initialize(string containerId, double timeout, bool isDebug);

	[DllImport("__Internal")]
	static extern private string _StringForKey(string key);

	[DllImport("__Internal")]
	static extern private bool _BoolForKey(string key);

	[DllImport("__Internal")]
	static extern private double _DoubleForKey(string key);

	[DllImport("__Internal")]
	static extern private long _LongForKey(string key);

	[DllImport("__Internal")]
	static extern private void _PushValueToDataLayer(string key, string value);

	[DllImport("__Internal")]
	static extern private void _Refresh();

	[DllImport("__Internal")]
	static extern private bool _IsDefault();

	[DllImport("__Internal")]
	static extern private string _GetValueFromDataLayer(string key);

    [DllImport("__Internal")]
    static extern private double _LastRefreshTime();
	

	
	/// <summary>
	/// The container ID, timeout and debug flag are passed on unchanged; the native side interprets
	/// them.
	/// </summary>
	public void Initialize (string containerId, double timeout, bool isDebug){
		_Initialize(containerId, timeout, isDebug);
	}
	
	public string StringForKey(string key){
		return _StringForKey (key);
	}
	
	public bool BoolForKey(string key){
		return _BoolForKey (key);
	}
	
	public double DoubleForKey(string key){
		return _DoubleForKey (key);
	}

	public long LongForKey(string key){
		return _LongForKey (key);
	}

	public void PushValueToDataLayer(string key, string value){
		_PushValueToDataLayer (key, value);
	}

	public void Refresh(){
		_Refresh ();
	}

	public bool IsDefault(){
		return _IsDefault ();
	}

	public string GetValueFromDataLayer(string key){
		return _GetValueFromDataLayer (key);
	}

    public double LastRefreshTime()
    {
        return _LastRefreshTime();
    }
}
