/*
 * Handles responses for the API method named "myApi". It prints the payload as JSON in green on
 * success, and on failure it prints only the marker "[HandlerFailure]".
 */
using System.Security.Cryptography;

using Muneris;

public class MyApiHandler:IApiHandler
{
	MyCallback.IColorizedOutput output;
	public MyApiHandler(MyCallback.IColorizedOutput output){
		this.output = output;
	}
	
	public string GetApiMethod(){
		return "myApi";
	}
	
	public void HandleResponse(System.Collections.Hashtable apiPayload){
		output.print("[HandleResponse] apiPayload = "+MiniJSON.jsonEncode(apiPayload),"green");
	}
	
	public void HandlerFailure (System.Collections.Hashtable apiPayload, System.Collections.ArrayList exceptions){
		output.print("[HandlerFailure]","green");
	}
}
