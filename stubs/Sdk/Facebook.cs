// Stand-in for the Facebook SDK and its server: log-in succeeds for one stand-in player, the app's scores are
// kept in memory and read back, pictures are blank textures, photos and app requests are recorded. Answers
// arrive in the next frame, as they would from the network. FacebookServer is the server's side, for tests.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public delegate void InitDelegate();
	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { Texture2D Texture { get; } }
	public interface IAppRequestResult : IResult { string RequestID { get; } }

	class Result : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
		public Texture2D Texture { get; set; }
		public string RequestID { get; set; }
	}

	public static class FacebookServer
	{
		public const string PlayerId = "1", PlayerName = "You";
		public static bool unreachable;
		public static readonly Dictionary<string, (string name, int score)> scores = new Dictionary<string, (string, int)>();
		public static readonly List<Dictionary<string, object>> photos = new List<Dictionary<string, object>>();
		public static readonly List<string> requests = new List<string>();
		public static void AddScore(string id, string name, int score) => scores[id] = (name, score);
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Answer(callback, () =>
			{
				IsLoggedIn = true;
				return new Result();
			});
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null) =>
			Answer(callback, () => Graph(query.Split('?')[0], method, formData?.ToDictionary(p => p.Key, p => (object)p.Value)));

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) =>
			Answer(callback, () => Graph(query.Split('?')[0], method, formData.fields));

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Answer(callback, () =>
			{
				if (!IsLoggedIn) return new Result { Error = "not logged in" };
				FacebookServer.requests.Add(message);
				return new Result { RequestID = FacebookServer.requests.Count.ToString() };
			});
		}

		static Result Graph(string path, HttpMethod method, Dictionary<string, object> form)
		{
			if (!IsLoggedIn) return new Result { Error = "not logged in" };
			if (path == "/app/scores" && method == HttpMethod.GET)
			{
				var data = FacebookServer.scores.Select(s => (object)new Dictionary<string, object>
				{
					["score"] = (long)s.Value.score,
					["user"] = new Dictionary<string, object> { ["id"] = s.Key, ["name"] = s.Value.name },
				}).ToList();
				return new Result { ResultDictionary = new Dictionary<string, object> { ["data"] = data } };
			}
			if (path == "/me/scores" && method == HttpMethod.POST)
			{
				FacebookServer.AddScore(FacebookServer.PlayerId, FacebookServer.PlayerName, int.Parse((string)form["score"]));
				return new Result();
			}
			if (path == "/me/photos" && method == HttpMethod.POST)
			{
				FacebookServer.photos.Add(form);
				return new Result();
			}
			if (path.EndsWith("/picture") && method == HttpMethod.GET)
				return new Result { Texture = new Texture2D(50, 50) { name = path.Split('/')[1] } };
			return new Result { Error = "unknown request " + method + " " + path };
		}

		static void Answer<T>(FacebookDelegate<T> callback, System.Func<Result> serve) where T : IResult
		{
			Engine.later.Add(() =>
			{
				var result = FacebookServer.unreachable ? new Result { Error = "network unreachable" } : serve();
				callback?.Invoke((T)(IResult)result);
			});
		}

		internal static void Reset()
		{
			IsInitialized = IsLoggedIn = false;
			FacebookServer.unreachable = false;
			FacebookServer.scores.Clear();
			FacebookServer.photos.Clear();
			FacebookServer.requests.Clear();
		}
	}
}
