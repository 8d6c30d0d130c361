using UnityEngine;

/// <summary>
/// A class that listens for messages sent back from JavaScript.
/// </summary>
public sealed class JSReceiver : MonoBehaviour
{
    /// <summary>
    /// Must equal the name of OnJSResponse, because JavaScript delivers replies by calling this
    /// method by name through SendMessage.
    /// </summary>
    public const string RESPONSE_FUNCTION_NAME = "OnJSResponse";
    private static Transform _groupingTransform = null;
    
    /// <summary>
    /// Raised when a message is recieved from a JavaScript <cb> callback.
    /// </summary>
    public event System.Action<string> onResponse = (s) => {};
	
    /// <summary>
    /// Gets the transform that acts as the parent for all JavaScript receivers
    /// </summary>
    public static Transform groupingTransform
    {
	    get
	    {
		    // Created on first use and kept across scene loads, so every receiver shares one
		    // parent.
		    if (_groupingTransform == null)
		    {
			    GameObject go = new GameObject("JavaScript Receivers");
			    _groupingTransform = go.transform;
				GameObject.DontDestroyOnLoad(go);
		    }
		    return _groupingTransform;
	    }
    }
	
    /// <summary>
    /// Gets the numerical identity of this receiver
    /// </summary>
    public int id { get; private set; }

    static int lastId = -1;
    public static JSReceiver Create(System.Action<string> callback = null)
    {
	    // Ids start at 0 and are not reused while the program runs. The id also makes each
	    // GameObject name unique, and JavaScript addresses the receiver by that name.
	    int id = ++lastId;
        
        GameObject go = new GameObject();
        go.name = string.Format("JSReceiver_{0}", id); 
        go.transform.parent = groupingTransform;
        GameObject.DontDestroyOnLoad(go);
        
        JSReceiver receiver = go.AddComponent<JSReceiver>();
	    receiver.id = id;
        
        if (callback != null)
            receiver.onResponse += callback;
        
        return receiver;
    }

    /// <summary>
    /// Called from JavaScript.
    /// </summary>
    /// <remarks>Do not call manually.</remarks>
    /// <param name="message">The response message</param>
    public void OnJSResponse(string message)
    {
        if (onResponse != null)
	        onResponse(message);
    }

    public void Destroy()
    {
	    // Unity's Destroy takes effect later. Clearing the handlers first keeps a reply that
	    // arrives in the meantime from reaching the callback.
	    onResponse = null;
		Destroy(gameObject);
    }

    void OnDestroy()
    {
	    onResponse = null;
    }
}
