using System;
using Sticky.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SessionTests : SceneTest
    {
        [Fact]
        public void WebBuildLogsInAndOutThroughThePage()
        {
            Application.absoluteURL = "http://game.test/?user=4711";
            int logins = 0, logouts = 0;
            Action onLogin = () => logins++, onLogout = () => logouts++;
            SessionManagerBase.onLogin += onLogin;
            SessionManagerBase.onLogout += onLogout;
            try
            {
                SessionManagerBase.Login();
                Engine.RunUntil(() => !SessionManagerBase.busy);
                Assert.True(SessionManagerBase.loggedIn);
                Assert.Equal("4711", SessionManagerBase.userId);
                SessionManagerBase.Logout();
                Engine.RunUntil(() => !SessionManagerBase.busy);
                Assert.False(SessionManagerBase.loggedIn);
                Assert.Null(SessionManagerBase.userId);
                SessionManagerBase.Logout();
                Assert.True(Engine.RunUntil(() => !SessionManagerBase.busy, 10));
                Assert.Equal((1, 1), (logins, logouts));
            }
            finally
            {
                SessionManagerBase.onLogin -= onLogin;
                SessionManagerBase.onLogout -= onLogout;
            }
        }

        [Fact]
        public void AnEmptyUserIsACancelledLogin()
        {
            Application.absoluteURL = "http://game.test/?user=";
            int cancelled = 0;
            Action onCancelled = () => cancelled++;
            SessionManagerBase.onLoginCancelled += onCancelled;
            try
            {
                SessionManagerBase.Login();
                Engine.RunUntil(() => !SessionManagerBase.busy, 10);
                Assert.Equal(1, cancelled);
                Assert.False(SessionManagerBase.loggedIn);
            }
            finally
            {
                SessionManagerBase.onLoginCancelled -= onCancelled;
            }
        }

        [Fact]
        public void EditorSimulatesTheLogin()
        {
            Application.isEditor = true;
            SessionManagerBase.Login();
            Assert.True(SessionManagerBase.busy);
            Engine.RunUntil(() => !SessionManagerBase.busy);
            Assert.Equal(SessionManagerBase.EDITOR_USER_ID, SessionManagerBase.userId);
            SessionManagerBase.Logout();
            Engine.RunUntil(() => !SessionManagerBase.busy);
            Assert.False(SessionManagerBase.loggedIn);
        }

        [Fact]
        public void ScriptAnswersThroughAReceiver()
        {
            string answer = null;
            RawJSRequest.Run("cb('page says ' + (1 + 1));", m => answer = m);
            Engine.RunUntil(() => answer != null, 10);
            Assert.Equal("page says 2", answer);
            Engine.RunFrame();
            Assert.Equal(0, JSReceiver.groupingTransform.childCount);
        }

        class WaitingRequest : JSRequest<int>
        {
            protected override string GetScript() { return "window = 1;"; }
            protected override int ParseResponse(string message) { return int.Parse(message); }
        }

        [Fact]
        public void RequestsPauseResumeAndCancel()
        {
            var request = new WaitingRequest();
            bool completed = false;
            request.onComplete += r => completed = true;
            request.Start();
            request.Pause();
            Engine.RunFrames(3);
            Assert.Equal(RequestState.PAUSED, request.state);
            request.Unpause();
            Engine.RunFrames(3);
            Assert.Equal(RequestState.PENDING, request.state);
            request.Cancel();
            Engine.RunFrames(2);
            Assert.True(completed);
            Assert.Equal(RequestState.CANCELLED, request.state);
            Assert.Equal(0, request.result);
        }
    }
}
