using System;

namespace LorvaTo.Client
{
	/// <summary>
	/// Request result that will be sent back as a result from upstream.
	/// This data contained the message name that was passed in requesting the data.
	/// <br />
	/// Another notable field is the ServerResponse field, the request can either be successful
	/// or failed, depending on what kind of response does the server return.
	/// <br />
	/// The third field is the result object, which is the parsed data being parsed if the
	/// request was successful...
	/// </summary>
	public class MomoRequestResult
	{
		public MomoRequestResult ()
		{
			// A fresh result reports NoResponse, so it counts as failed until the channel sets
			// ServerResponse.
			ServerResponse = MomoServerResponseType.NoResponse;
			Cause = MomoClientFailureCause.Unknown;
		}

		/// <summary>
		/// Gets the name of the request.
		/// </summary>
		/// <value>The name of the request.</value>
		public string RequestName {
			get;
			internal set;
		}

		/// <summary>
		/// Gets the type of the server response.
		/// </summary>
		/// <value>The type of the server response.</value>
		public MomoServerResponseType ServerResponse {
			get;
			internal set;
		}

		/// <summary>
		/// Gets the cause, for client data, it can either be timeout, 404, exception, or other failures being returned
		/// from the cause.
		/// </summary>
		/// <value>The cause.</value>
		public MomoClientFailureCause Cause {
			get;
			internal set;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is successful.
		/// </summary>
		/// <value><c>true</c> if this instance is successful; otherwise, <c>false</c>.</value>
		public bool IsSuccessful {
			get {
				// Only Successful counts; NoResponse and every error value give false.
				return this.ServerResponse == MomoServerResponseType.Successful;
			}
		}

		/// <summary>
		/// Gets a value indicating whether we can retry the request based on the fact that the request has failed.
		/// </summary>
		/// <value><c>true</c> if this instance can retry; otherwise, <c>false</c>.</value>
		public bool CanRetry { 
			get {
				// Only these four responses block a retry. Any other value, including NoResponse
				// and even Successful, gives true, so check IsSuccessful first as
				// MomoQueuedService does.
				bool serverFailed = (this.ServerResponse == MomoServerResponseType.InternalError
				                     || this.ServerResponse == MomoServerResponseType.ReturnedError
				                     || this.ServerResponse == MomoServerResponseType.ServerInternalError
				                     || this.ServerResponse == MomoServerResponseType.UpgradeNeeded);
				return !serverFailed;
			}
		}
		
		/// <summary>
		/// Gets or sets the result object associated with the request result.
		/// </summary>
		/// <value>The result object.</value>
		public object ResultObject {
			get;
			internal set;
		}

		/// <summary>
		/// Gets the error code.
		/// </summary>
		/// <value>The error code.</value>
		public string ErrorCode {
			get;
			internal set;
		}
		
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="LorvaTo.Client.MomoRequestResult"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="LorvaTo.Client.MomoRequestResult"/>.</returns>
		public override string ToString ()
		{
			// RequestName is left out of the text.
			return string.Format ("[MomoRequestResult: ServerResponse={0}, Cause={1}, IsSuccessful={2}, ResultObject={3}, ErrorCode={4}]", ServerResponse, Cause, IsSuccessful, ResultObject, ErrorCode);
		}
	}
}
