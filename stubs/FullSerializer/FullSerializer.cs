// Stand-in for FullSerializer: hands the work to Newtonsoft.Json; not the real plug-in.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public class fsData
	{
		internal JToken token;
	}

	public struct fsResult
	{
		string error;

		/// <summary>
		/// Only a failure throws here; FullSerializer also throws on warnings, which this stub
		/// never records.
		/// </summary>
		public void AssertSuccessWithoutWarnings()
		{
			if (error != null)
				throw new Exception(error);
		}

		internal static fsResult Fail(string error) => new fsResult { error = error };
	}

	public class fsSerializer
	{
		static readonly JsonSerializer json = JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

		public fsResult TrySerialize<T>(T instance, out fsData data)
		{
			data = new fsData();
			try
			{
				data.token = JToken.FromObject(instance, json);
				return new fsResult();
			}
			catch (Exception e)
			{
				return fsResult.Fail(e.Message);
			}
		}
	}

	public static class fsJsonPrinter
	{
		public static string PrettyJson(fsData data) => data.token.ToString(Formatting.Indented);
	}
}
