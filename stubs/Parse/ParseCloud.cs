// Stand-in for Parse: cloud functions answer at once: a faulted task ("no server") unless the host or a test registered a handler for that name.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseCloud
	{
		static readonly Dictionary<string, Func<IDictionary<string, object>, object>> handlers = new Dictionary<string, Func<IDictionary<string, object>, object>>();

		static void ResetStandIn()
		{
			handlers.Clear();
		}

		public static void RegisterFunction(string name, Func<IDictionary<string, object>, object> handler)
		{
			handlers[name] = handler;
		}

		public static void UnregisterFunction(string name)
		{
			handlers.Remove(name);
		}

		// The handler's answer is converted to T; a handler that throws gives a ScriptFailed fault.
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			Func<IDictionary<string, object>, object> handler;
			if (name == null || !handlers.TryGetValue(name, out handler))
			{
				return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ConnectionFailed, "no server"));
			}
			try
			{
				return Task.FromResult((T)ParseObject.ConvertValue(handler(parameters), typeof(T)));
			}
			catch (ParseException e)
			{
				return Task.FromException<T>(e);
			}
			catch (Exception e)
			{
				return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ScriptFailed, e.Message, e));
			}
		}
	}
}
