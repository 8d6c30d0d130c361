// Stand-in for the web page around a web build: the functions the game's scripts call.
var callbacks = {};

var u = { getUnity: function () { return { SendMessage: sendMessage }; } };

function parameter(name) {
    var query = pageUrl.indexOf('?') < 0 ? '' : pageUrl.substring(pageUrl.indexOf('?') + 1);
    var pairs = query.split('&');
    for (var i = 0; i < pairs.length; i++) {
        var pair = pairs[i].split('=');
        if (decodeURIComponent(pair[0]) === name) return decodeURIComponent((pair[1] || '').replace(/\+/g, ' '));
    }
    return '';
}

function registerUnityCallback(event, objectName, method) {
    callbacks[event] = { objectName: objectName, method: method };
}

function unregisterUnityCallback(event, objectName, method) {
    var cb = callbacks[event];
    if (cb && cb.objectName === objectName && cb.method === method) delete callbacks[event];
}

function answer(event, message) {
    var cb = callbacks[event];
    if (cb) u.getUnity().SendMessage(cb.objectName, cb.method, message);
    else log('no callback registered for ' + event);
}

// Logs in as the page URL's "user" parameter; an empty one is a cancelled login.
function login() {
    answer('login', parameter('user'));
}

function logout() {
    answer('logout', '');
}
