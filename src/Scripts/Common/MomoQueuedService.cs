using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace LorvaTo.Client
{
	/// <summary>
	/// Runs queued requests one at a time, in FIFO order, as coroutines on Context. Subclasses
	/// react through OnSuccessfulRequest and OnFailureRequest.
	/// </summary>
	public abstract class MomoQueuedService
	{
		protected MomoQueuedService (MomoServiceContext context, IMomoRequestChannel channel)
		{
			this.Channel = channel;
			this.Context = context;
			
			this.Queue = new Queue<MomoRequest>();
		}

		/// <summary>
		/// Gets the channel that the queue will perform when there are requests in the queue.
		/// </summary>
		/// <value>The channel.</value>
		public IMomoRequestChannel Channel {
			get;
			private set;
		}
		
		/// <summary>
		/// Gets the context where the request will be performed.
		/// </summary>
		/// <value>The context.</value>
		public MomoServiceContext Context {
			get; 
			private set;
		}

		/// <summary>
		/// Gets the queue that stores all the pending requests.
		/// </summary>
		/// <value>The queue.</value>
		public Queue<MomoRequest> Queue {
			get; 
			private set;
		}

		/// <summary>
		/// Queues the request that will be performed later.
		/// </summary>
		/// <param name="request">Request.</param>
		public void QueueRequest (MomoRequest request) {
			if (request != null) {
				this.Queue.Enqueue(request);

				// Enqueue comes first so a loop that is already running picks the request up. In
				// that case StartRequest does nothing.
				this.StartRequest();
			}
		}

		protected void StartRequest () {
			// The flag keeps a second PerformRequests loop from draining the same queue at the
			// same time.
			if (this.Queue.Count > 0 && !this.hasRequestRunning) {
				this.Context.StartCoroutine(this.PerformRequests());
			}
		}

		private bool hasRequestRunning = false;
		
		protected IEnumerator PerformRequests () {
			// Unity runs a coroutine up to its first yield inside StartCoroutine, so the flag is
			// already true when StartRequest returns.
			this.hasRequestRunning = true;
			
			while (this.Queue.Count > 0) {
				// The request is removed before it runs, so a failed request is never put back in
				// the queue.
				MomoRequest peek = this.Queue.Dequeue();
				
				// Continue on null pointer.
				if (peek == null) {
					continue;
				}

				MomoRequestResult result = new MomoRequestResult();
				result.RequestName = peek.RequestName;

				yield return this.Context.StartCoroutine(this.Channel.Request(peek, result));

				// Allows at most one retry, 2 seconds later, reusing the same result object.
				// Responses that cannot be retried go straight to OnFailureRequest.
				if (!result.IsSuccessful && result.CanRetry) {
					yield return new WaitForSeconds(2f);
					yield return this.Context.StartCoroutine(this.Channel.Request(peek, result));

					if (result.IsSuccessful) {
						this.OnSuccessfulRequest(peek, result);
					} else {
						this.OnFailureRequest(peek, result);
					}
				} else if (result.IsSuccessful) {
					this.OnSuccessfulRequest(peek, result);
				} else {
					this.OnFailureRequest(peek, result);
				}
			}
			
			this.hasRequestRunning = false;
		}

		/// <summary>
		/// Raises the successful request event. This is fired after the request has been performed and the result
		/// is determined to be successful.
		/// </summary>
		/// <param name="request">Request.</param>
		/// <param name="result">Result.</param>
		protected virtual void OnSuccessfulRequest (MomoRequest request, MomoRequestResult result) {

		}
		
		/// <summary>
		/// Raises the failure request event. This is fired after the request has been retried and the result is
		/// determined to have failed.
		/// </summary>
		/// <param name="request">Request.</param>
		/// <param name="result">Result.</param>
		protected virtual void OnFailureRequest (MomoRequest request, MomoRequestResult result) {

		}
	}
}
