/*
 * Holds a server reply as a code, message and data triple. Create reads these from a Hashtable,
 * taking the code's string form and parsing it, so both boxed integers and numeric strings are
 * accepted.
 */
using System.Collections;

public class ResponseObject
{
    public enum ResponseCode
    {
        SUCCESS = 1,
        INVALID_PARAMETERS = -1,
        NOT_LOGGED_IN = -2,
        UNAUTHORIZED = -3,
    }

    public ResponseObject(ResponseCode code, string message, object data)
    {
        this.code = code;
        this.message = message;
        this.data = data;
    }

    public ResponseCode code { get; private set; }
    public string message { get; private set; }
    public object data { get; private set; }

    public static ResponseObject Create(Hashtable obj)
    {
        // Throws if "code" is missing or not an integer; an integer with no named member still
        // casts without error.
        int intCode = int.Parse(obj["code"].ToString());
        ResponseCode code = (ResponseCode)intCode;
        string message = obj["message"].ToString();
        object data = obj["data"];
        return new ResponseObject(code, message, data);
    }
}
