using System.Collections.Concurrent;
using Microsoft.AspNetCore.Http;

namespace UISupportGeneric.UI;

/// <summary>
/// Values kept for one browser, found by a session cookie.
/// </summary>
public class Session
{
    public ConcurrentDictionary<string, object> Values { get; } = new();

    /// <summary>
    /// The ClassInfo with that Id among the ClassInfo lists held in Values, or null.
    /// </summary>
    public ClassInfo? GetClassInfoById(Guid id) =>
        Values.Values.OfType<IEnumerable<ClassInfo>>().SelectMany(l => l).FirstOrDefault(c => c.Id == id);

    public static class Sessions
    {
        private const string Cookie = "UISupportSession";
        private static readonly ConcurrentDictionary<string, Session> all = new();

        /// <summary>
        /// The session of the request's browser; a request without the cookie gets a new one,
        /// kept in HttpContext.Items for the rest of that request or connection.
        /// </summary>
        public static Session GetSession(HttpContext context)
        {
            if (context.Items[typeof(Session)] is Session session)
                return session;
            var id = context.Request.Cookies[Cookie];
            if (id == null)
            {
                id = Guid.NewGuid().ToString("N");
                if (!context.Response.HasStarted)
                    context.Response.Cookies.Append(Cookie, id, new CookieOptions { HttpOnly = true, IsEssential = true });
            }
            context.Items[typeof(Session)] = session = all.GetOrAdd(id, _ => new Session());
            return session;
        }
    }
}
