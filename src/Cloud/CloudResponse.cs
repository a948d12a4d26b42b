/*
 * Turns a finished WWW request into one object: it keeps the raw body, decodes it as JSON once,
 * and derives the status code, top-level dictionary, message and nested error from that decoded
 * value. build creates an instance and runs parseResponse on it. The private parse helpers take no
 * input and read the shared responseDecodedJson field, and an error whose code is 401 also asks
 * the shared CloudController to refresh its access token.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Cloud
{
	public class CloudResponse
	{		
		/// <summary>
		/// Three-digit HTTP status kept as text, or null when there is no request or no STATUS
		/// header.
		/// </summary>
		public string responseCode;
		public string responseRaw;
		public Dictionary<string, object> responseData;
		public string responseMessage;
		public ErrorMessage responseErrorMessage;
		public object responseDecodedJson;
		
		public CloudResponse() {}
		
		/// <summary>
		/// Order matters: the JSON is decoded before the parse helpers run, because the data,
		/// message and error helpers read responseDecodedJson. A 401 code inside errorMessage
		/// only starts a token refresh; this response still keeps its parsed fields.
		/// </summary>
		public virtual void parseResponse ( WWW www )
		{
			this.responseRaw = www.text;
			this.responseDecodedJson = GenericsJSONParser.JsonDecode( www.text );

            this.responseCode = this.parseResponseStatusCode( www );

			this.responseData = this.parseResponseData();
			this.responseMessage = this.parseResponseMessage();
			this.responseErrorMessage = this.parseResponseErrorMessage();

			if(responseErrorMessage != null && responseErrorMessage.code == 401){
				CloudController.Instance.AccessTokenRefresh();
			}
		}
		
		string parseResponseStatusCode (WWW www)
		{
			if ( www == null ) {
				return null;
			}
			
			string statusTag = null;
			www.responseHeaders.TryGetValue( "STATUS", out statusTag );
			
			if(string.IsNullOrEmpty( statusTag )) {
				return null;
			}		
			
			// Takes the first run of three digits, so "HTTP/1.1 404 Not Found" gives "404"; with
			// no such run the match value is an empty string, not null.
			string statusCode = Regex.Match( statusTag, @"(\d\d\d)" ).Value;  
			
			return statusCode;
		}
		
		Dictionary<string, object> parseResponseData ()
		{
			// The as-cast gives null when the top-level JSON is an array or a scalar, or did not
			// decode, so responseData can be null.
			Dictionary<string, object> responseAsDict = this.responseDecodedJson as Dictionary<string, object>;
			

			return responseAsDict;
		}
		
		string parseResponseMessage ()
		{
			Dictionary<string, object> responseAsDict = this.responseDecodedJson as Dictionary<string, object>;
			if ( responseAsDict == null ) {
				return null;
			}
			
			object messageObj = null;
			if ( responseAsDict.TryGetValue( "message", out messageObj ) ) {
				return messageObj as string;
			}
			
			return null;
		}
		
		ErrorMessage parseResponseErrorMessage ()
		{
			Dictionary<string, object> responseAsDict = this.responseDecodedJson as Dictionary<string, object>;
			if ( responseAsDict == null ) {
				return null;
			}
			
			try 
			{

				if ( responseAsDict.ContainsKey("errorMessage"))
				{

					// errorMessage is read as a string that holds JSON of its own, so it is
					// decoded a second time; a non-numeric code makes int.Parse throw inside
					// buildFromJson, and the catch below then leaves the error null.
					string errString = responseAsDict["errorMessage"] as string;

					return ErrorMessage.buildFromJson( GenericsJSONParser.JsonDecode( errString ) );
				}
			} 
			catch (Exception) 
			{
				MDebug.LogRed("[Cloud] Cannot parse errorMessage");
			}
			
			return null;	
		}

		public class ErrorMessage 
		{
			public string message;
			public int code;
			
			public ErrorMessage() {}

			public static ErrorMessage buildFromJson(object jsonObj ) 
			{
				return new ErrorMessage {
					message = jsonObj.parseJsonString( "message" ),
					code = int.Parse( jsonObj.parseJsonString( "code" ) ),
				};
			}
		}
		
		public static CloudResponse build (WWW www)
		{
			CloudResponse response = new CloudResponse();
			response.parseResponse( www );
			return response;
		}
	}
}
