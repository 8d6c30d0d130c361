/*
 * Runs the Web helper against the test server at ServerUrl. The tests cover signed POST and GET
 * round trips, encrypted answers, the ways a request can fail, choosing the API base URL from the
 * page address, building a ResponseObject, and a WWWRequest subclass. Configuration is static and
 * shared by every test. For that reason the constructor points Api_Url at the server for each
 * test, and Dispose puts back the hash key that one test replaces. Call starts a request, then
 * runs engine frames until the callback has fired, and returns the code and parsed data the
 * callback received.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WebTests : SceneTest
    {
        /// <summary>
        /// The key is captured when the test is constructed, so Dispose can restore it and a
        /// replaced key does not carry over into later tests.
        /// </summary>
        readonly string savedKey = Configuration.HashKey;

        public WebTests()
        {
            // This is reset for every test, so the unreachable URL set inside the failure test
            // does not carry over into the next one.
            Configuration.Api_Url = ServerUrl;
        }

        public override void Dispose()
        {
            Configuration.HashKey = savedKey;
            base.Dispose();
        }

        static (Web.ResponseCode code, T data) Call<T>(string path, Dictionary<string, string> parameters, Web.RequestMethod method)
        {
            // The nullable code tells "callback not yet called" apart from a real result; the
            // assert fails if RunUntil gives up before the callback fires.
            Web.ResponseCode? code = null;
            T data = default(T);
            Web.Invoke<T>(path, parameters, (c, d) => { code = c; data = d; }, method);
            Assert.True(Engine.RunUntil(() => code.HasValue));
            return (code.Value, data);
        }

        [Fact]
        public void PostSendsSignedJsonAndParsesTheSignedAnswer()
        {
            // The value "a b&c", with a space and an ampersand, comes back unchanged, so both the
            // encoding of the request and the parsing of the answer keep it intact.
            var (code, data) = Call<Dictionary<string, string>>("echo", new Dictionary<string, string> { { "name", "a b&c" } }, Web.RequestMethod.POST);
            Assert.Equal(Web.ResponseCode.SUCCESS, code);
            Assert.Equal("a b&c", data["name"]);
        }

        [Fact]
        public void GetSendsAQueryString()
        {
            Web.ResponseCode? code = null;
            // The path already carries x=1 and BuildQueryString adds y; the server echoes both, x
            // first, as the text Web last parsed.
            Web.Invoke("echo?x=1", Web.BuildQueryString(new Dictionary<string, string> { { "y", "2 3" } }), c => code = c, Web.RequestMethod.GET);
            Assert.True(Engine.RunUntil(() => code.HasValue));
            Assert.Equal(Web.ResponseCode.SUCCESS, code);
            Assert.Equal("{\"x\":\"1\",\"y\":\"2 3\"}", Web.lastParsedText);
        }

        [Fact]
        public void EncryptedAnswerIsDecodedBeforeParsing()
        {
            // The answer on the encrypted route is decoded first, so the parsed data still holds
            // "42".
            var (code, data) = Call<Dictionary<string, string>>("encrypted/echo", new Dictionary<string, string> { { "secret", "42" } }, Web.RequestMethod.POST);
            Assert.Equal(Web.ResponseCode.SUCCESS, code);
            Assert.Equal("42", data["secret"]);
        }

        [Fact]
        public void FailuresReachTheCallbackAndTheErrorEvent()
        {
            var errors = new List<Web.ResponseCode>();
            Action<Web.ResponseCode> onError = errors.Add;
            Web.onCommunicationError += onError;
            try
            {
                // A request signed with another key is refused with a non-2xx Code.
                Configuration.HashKey = "another key";
                // The request signed with the replaced key comes back as INVALID_RESPONSE, not as
                // a connection failure.
                Assert.Equal(Web.ResponseCode.INVALID_RESPONSE, Call<Dictionary<string, string>>("echo", new Dictionary<string, string>(), Web.RequestMethod.POST).code);
                // An answer signed with another key than ours is refused.
                Assert.Equal(Web.ResponseCode.INVALID_RESPONSE, Call<Dictionary<string, string>>("echo", new Dictionary<string, string>(), Web.RequestMethod.GET).code);
                // Port 1 on loopback gives UNABLE_TO_CONNECT_TO_SERVER, and data keeps its
                // default, null.
                Configuration.Api_Url = "http://127.0.0.1:1/";
                var (code, data) = Call<Dictionary<string, string>>("echo", null, Web.RequestMethod.GET);
                Assert.Equal(Web.ResponseCode.UNABLE_TO_CONNECT_TO_SERVER, code);
                Assert.Null(data);
                // The error event fires once for each failure, in the order the calls were made.
                Assert.Equal(new[] { Web.ResponseCode.INVALID_RESPONSE, Web.ResponseCode.INVALID_RESPONSE, Web.ResponseCode.UNABLE_TO_CONNECT_TO_SERVER }, errors);
            }
            finally
            {
                // The handler is removed in finally because the event is static; if an assert
                // fails, the handler would otherwise keep collecting for later tests.
                Web.onCommunicationError -= onError;
            }
        }

        [Fact]
        public void ApiBaseUrlComesFromThePageParameter()
        {
            // The api_url page parameter is unescaped and used as the base; without the parameter,
            // the base falls back to ServerUrl, the value the constructor set.
            Application.absoluteURL = "http://game.test/index.html?api_url=" + Uri.EscapeDataString(ServerUrl + "v2/");
            Assert.Equal(ServerUrl + "v2/", Web.ApiBaseUrl);
            Application.absoluteURL = "http://game.test/index.html";
            Assert.Equal(ServerUrl, Web.ApiBaseUrl);
        }

        [Fact]
        public void ResponseObjectIsCreatedFromAHashtable()
        {
            // The string code "-2" maps to NOT_LOGGED_IN, the message is copied, and data keeps
            // the integer 7 as given.
            var response = ResponseObject.Create(new Hashtable { { "code", "-2" }, { "message", "login first" }, { "data", 7 } });
            Assert.False(response == null);
            Assert.Equal(ResponseObject.ResponseCode.NOT_LOGGED_IN, response.code);
            Assert.Equal("login first", response.message);
            Assert.Equal(7, response.data);
        }

        /// <summary>
        /// A minimal subclass: CreateRequest builds the WWW call, and ParseResponse turns its text
        /// into the result.
        /// </summary>
        class EchoRequest : WWWRequest<Dictionary<string, string>>
        {
            protected override WWW CreateRequest() { return new WWW(Configuration.Api_Url + "echo?z=9"); }
            protected override Dictionary<string, string> ParseResponse(WWW request) { return JSON.ToObject<Dictionary<string, string>>(request.text); }
        }

        [Fact]
        public void WWWRequestParsesItsResponse()
        {
            var request = new EchoRequest();
            bool done = false;
            request.onComplete += r => done = true;
            request.Start();
            Assert.True(Engine.RunUntil(() => done));
            Assert.Equal("9", request.result["z"]);
            // When onComplete fires, result holds the parsed echo of z=9 and state is DONE.
            Assert.Equal(RequestState.DONE, request.state);
        }
    }
}
