using System;

/// <summary>
/// Error.
/// Class used to deserialize error that comes from the WS Service.
/// XML Format is:
///  <name>
///   
///   <code>ERR_999</code>
///    <message>
///     <![CDATA[MESSAGE]]>
///		</message>
///    
///  </name>
/// </summary>
public class Error
{
	private int code = -1;
	private string message = string.Empty;
	
	public Error ()
	{
		code = -1;
		message = string.Empty;
	}
	
	public Error(int lCode, string lMessage)
	{
		code = lCode;
		message = lMessage;
	}
	
	/// <summary>
	/// Expects an underscore, three digits, then three more characters before the message. For
	/// "ERR_999 : Boom": i=3, code=999, j=10, and the message is "Boom".
	/// </summary>
	public Error (string lComplete)
	{
		int i = lComplete.IndexOf('_');
		// Without an underscore the defaults of -1 and an empty message are kept.
		if(i == -1)
		{
			return ;
		}
		// Throws if the three characters are not digits, or if the string ends before j.
		code = int.Parse( lComplete.Substring(i+1, 3) );
		int j = i+1+6;
		message = lComplete.Substring(j, lComplete.Length - j);
	}
	
	#region setter ans getter
	public int Code
	{
		get
		{
			return code;
		}
		set
		{
			if(code != value)
			{
				code = value;
			}
		}
	}
	
	public string Message
	{	
		get
		{
			return message;
		}
		set
		{
			if(message != value)
			{
				message = value;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// ToString method that return the error object in a string form
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public override string ToString ()
	{
		return "ERREUR " + code + " :\n" + message;
	}
}
