/*
 * Runs a client request as an HTTP call through Unity's WWW and fills in a MomoRequestResult.
 * Request first lets a subclass answer through HandleRequest. Otherwise it asks the subclass for a
 * formatter that builds the URL and, for non-GET requests, the form. It then waits for the
 * response with a timeout and hands the finished WWW to ParseResults, which records transport
 * errors or lets the formatter decode the body. DirectRequest is the synchronous counterpart and
 * succeeds only when HandleDirectRequest claims the request.
 */
using System;
using System.Collections;
using UnityEngine;

namespace LorvaTo.Client
{
    /// <summary>
    /// Http请求通道的基类。
    /// </summary>
    /// <remarks>通过Http请求构建的请求通道均应继承此类。</remarks>
    public abstract class MomoHttpRequestChannel : IMomoRequestChannel
    {
        // 日志消息。
        protected static readonly String LogErrorSubmitWWWRequest = "Error happened when submitting WWW request for {0}";
        protected static readonly string LogErrorParseResult = "Error happened when parsing results from server for {0}";
        protected static readonly String LogErrorUnsupportedRequest = "The request {0} is not supported!";

        /// <summary>
        /// 获取或设置当前的服务器ID。
        /// </summary>
        /// <value>当前的服务器ID。</value>
        public String CurrentServerId { get; set; }

        /// <summary>
        /// 获取用户是否记录密码
        /// </summary>
        public bool HasUserRemembered { get; protected set; }

        /// <summary>
        /// 获取或设置当前用户是否已登录。
        /// </summary>
        /// <value>当前用户是否已登录。</value>
        public bool IsLoggedIn { get; protected set; }

        /// <summary>
        /// 获取或设置友盟渠道是否已经设置完毕，
        /// 该方法是用来判断Umeng的渠道是否已经准备好，因为Umeng会异步获取渠道信息
        /// 并且因为Prepare函数需要const正确，所以额外设个函数记录状态
        /// </summary>
        /// <value>渠道是否已经设置完毕</value>
        public bool IsPrepared { get; protected set; }

        /// <summary>
        /// 获取或设置登录信息。
        /// </summary>
        /// <value>登录信息。</value>
        public MomoClientSettings Settings { get; private set; }

        /// <summary>
        /// Formatters reach the client through this property.
        /// </summary>
        internal MomoClient Client { get; private set; }

        /// <summary>
        /// 使用登录信息和客户端创建请求通道。
        /// </summary>
        /// <param name="settings">登录信息。</param>
        /// <param name="client">客户端。</param>
        public MomoHttpRequestChannel(MomoClientSettings settings, MomoClient client)
        {
            // Both values are stored once, and their setters are private, so a channel stays bound
            // to the settings and client it was created with.
            Settings = settings;
            Client = client;
        }

        /// <summary>
        /// 重置 Umeng 信息获取完毕的状态，这在 LogOff() 的时候需要执行
        /// </summary>
        public virtual void ResetPreparationProgress()
        {

        }

        /// <summary>
        /// 初始化内部状态。
        /// </summary>
        /// <param name="component">用于执行协程的组件。</param>
        /// <param name="result">请求回应。</param>
        /// <returns>返回一组迭代器。</returns>
        public virtual IEnumerator Prepare(MonoBehaviour component, MomoRequestResult result)
        {
            // The base channel needs no setup, so it reports success at once without yielding a
            // frame.
            IsPrepared = true;
            result.ServerResponse = MomoServerResponseType.Successful;

            yield break;
        }

        /// <summary>
        /// 请求动态更新数据。
        /// </summary>
        /// <param name="request">请求；包含了请求方法和参数。</param>
        /// <param name="result">请求回应；包含了触发此请求的登录者。</param>
        /// <remarks>当前请求动态更新的数据包括：角色数据、角色列表数据。</remarks>
        public virtual void DirectRequest(MomoRequest request, MomoRequestResult result)
        {
            // A subclass returns true after filling in the result itself, and any request it does
            // not claim is rejected with NotSupportedException.
            if (HandleDirectRequest(request, result))
            {
                return;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// 执行请求方法。
        /// </summary>
        /// <param name="request">请求方法。</param>
        /// <param name="result">请求回应；包含了触发此请求的登录者。</param>
        /// <returns>返回一组迭代器，用于实现请求方法的异步性。</returns>
        /// <exception cref="System.InvalidOperationException">当前的http请求通道不支持此请求时抛出。</exception>
        public virtual IEnumerator Request(MomoRequest request, MomoRequestResult result)
        {
            // 如果请求已经处理完毕，则返回。
            if (HandleRequest(request, result))
            {
                // A subclass that answered the request itself skips the HTTP round trip entirely.
                yield break;
            }

            // 获取对应的格式化器。
            IMomoHttpRequestFormatter formatter = GetFormatter(request);
            // 如果不支持此请求，则抛出异常。
            if (formatter == null)
            {
                // The result is marked before the exception is thrown, so it already carries an
                // error state when the exception propagates.
                result.ServerResponse = MomoServerResponseType.InternalError;
                // 客户端的异常是本身原因大约率是化学性不会变化的原因，所以使用exception更合理
                throw new InvalidOperationException(String.Format(LogErrorUnsupportedRequest, request.RequestName));
            }

            // 获取WWW实例。
            WWW www = null;
            // WWW construction sits in its own try block because a yield return cannot appear
            // inside a try that has a catch, which is why the waiting loop below lives outside it.
            try
            {
                // 构建完整的请求url。
                String url = formatter.FormatURL(request);

                // 判断请求类型。
                if (formatter.RequestType == MomoHttpRequestType.Get)
                {
                    // 创建具体的www实例。
                    www = new WWW(url);
                }
                else
                {
                    // 构建d对象。
                    WWWForm form = new WWWForm();

                    // 使用对象池已经在MomoHttpRequestManager中实现了，WWWForm无须另外实现对象管理
                    formatter.BuildWWWForm(request, form);

                    // 创建具体的www实例。
                    www = new WWW(url, form);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(String.Format(LogErrorSubmitWWWRequest, request.RequestName));
                Debug.LogException(ex);

                // 设置返回消息。
                result.ServerResponse = MomoServerResponseType.InternalError;
                yield break;
            }

            // 等待请求完成。
            // 并且加入超时逻辑
            float _time = 0.0f;
            float timeout = 5.0f;

            // In debug builds, the request named by DebugSettings.SPECIAL_TIMEOUT_REQUEST_NAME
            // gets a 0.1 s limit, which drives that request down the timeout path.
            if (Debug.isDebugBuild && request.RequestName.Equals(DebugSettings.SPECIAL_TIMEOUT_REQUEST_NAME))

            {
                timeout = 0.1f;
            }
            // 超过5秒的话，就认为超时
            while (!www.isDone && _time < timeout)
            {
                // Time is summed from frame deltas, so at 60 frames per second the 5 s limit is
                // reached after about 300 frames. The count follows Unity's scaled time, not
                // wall-clock time.
                _time += Time.deltaTime;
                yield return null;
            }

            // 如果没有结束，而是超时跳出循环的话
            if (!www.isDone && _time >= timeout)
            {
                // 写入请求超时的错误信息
                result.ResultObject = "请求超时";
                // 模拟没有网络的返回状态
                result.ServerResponse = MomoServerResponseType.NoResponse;
                // 这块是为了OOM 32MB，提前关闭了连接，觉得挺好的，以后就保留吧
                www.Dispose();
                // The unfinished WWW is disposed and no parsing happens, so callers see NoResponse
                // with the timeout text as ResultObject.
                yield break;
            }

            try
            {
                // 解析服务器结果。
                ParseResults(www, formatter, result);
            }
            catch (Exception ex)
            {
                // Parsing failures are logged and turned into InternalError instead of escaping
                // the coroutine, so the WWW below is still disposed.
                Debug.LogException(ex);

                // 设置返回消息。
                result.ServerResponse = MomoServerResponseType.InternalError;
            }

            if (www != null)
            {
                // 手工释放WWW
                www.Dispose();
            }

        }
        internal void ReLogin()
        {
            // Only clears the login flag, and no request is sent.
            IsLoggedIn = false;
        }

        /// <summary>
        /// 获取初始账户信息
        /// </summary>
        /// <returns>初始账户信息</returns>
        public abstract MomoUser GetInitialUserData();

        /// <summary>
        /// 获取请求的格式化器。
        /// </summary>
        /// <param name="request">请求方法。</param>
        /// <returns>请求的格式化器。</returns>
        protected abstract IMomoHttpRequestFormatter GetFormatter(MomoRequest request);

        /// <summary>
        /// 某些情况需要插入请求，而不需要经过HttpRequestFormatter等处理，使其成为直接在处理管线中直接发出请求
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="result">The result.</param>
        protected virtual bool HandleRequest(MomoRequest request, MomoRequestResult result)
        {
            // By default this claims no request, so the base Request always builds an HTTP call.
            return false;
        }

        /// <summary>
        /// 某些情况需要插入请求，而不需要经过HttpRequestFormatter等处理，使其成为直接在处理管线中直接发出请求
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="result">The result.</param>
        protected virtual bool HandleDirectRequest(MomoRequest request, MomoRequestResult result)
        {
            return false;
        }

        /// <summary>
        /// 解析返回结果。
        /// </summary>
        /// <param name="www">http请求对象。</param>
        /// <param name="formatter">格式化器。</param>
        /// <param name="result">请求回应；包含了触发此请求的登录者。</param>
        /// <remarks>此方法将分发并通知观察者。</remarks>
        protected virtual void ParseResults(WWW www, IMomoHttpRequestFormatter formatter, MomoRequestResult result)
        {
            String error = www.error;
            if (!String.IsNullOrEmpty(error))
            {
                // The status is inferred by searching the error text for "500", so any error
                // message containing those digits counts as a server-side failure.
                if (error.Contains("500"))
                { // Server Internal Error; Need an unique error code for comparison
                    result.ServerResponse = MomoServerResponseType.ServerInternalError;
                }
                else
                {
                    result.ServerResponse = MomoServerResponseType.NetworkError;
                }
                // The raw error text is kept so callers can inspect it beyond the coarse response
                // type.
                result.ErrorCode = error;

                Debug.Log("[MomoHttpRequestChannel] Network error: " + error);
                Debug.Log("[MomoHttpRequestChannel] www text: " + www.text);
            }
            else
            {
                // 具体解析结果。
                formatter.SetResult(www, result);
            }
        }
    }
}
