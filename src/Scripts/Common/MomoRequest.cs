using UnityEngine;

namespace LorvaTo.Client
{
	/// <summary>
	/// Request class that contains the data that will be send to the server.
	/// The client usually call this request before sending it to the request channel.
	/// </summary>
	public class MomoRequest
	{
		/// <summary>
		/// With params, a call with no extra arguments gives an empty Parameters array, not null.
		/// </summary>
		public MomoRequest (string requestName, params object[] parameters)
		{
			RequestName = requestName;
			Parameters = parameters;
		}
		
		/// <summary>
		/// Gets or sets the request message name that will be sent to the server.
		/// </summary>
		/// <value>The name of the request.</value>
		public string RequestName {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the parameters that will be sent to the server.
		/// </summary>
		/// <value>The parameters.</value>
		public object[] Parameters {
			get; 
			set;
		}
	}
}
