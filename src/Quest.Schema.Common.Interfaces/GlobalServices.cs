/*
 * Keeps a process-wide registry of services per platform, with one lock guarding both registration
 * and lookup. Registration appends, so a type may be registered more than once, and lookup scans
 * from the newest entry back, returning the latest service assignable to the requested type.
 */
using System;
using System.Collections.Generic;
using Quest.Shared;

namespace Quest.Schema.Common.Interfaces
{
	/// <summary>
	/// Сервисы, зарегистрированные для платформ
	/// </summary>
	public static class GlobalServices
	{
		private static readonly Dictionary<ProviderPlatforms, List<GlobalService>> ms_services = new Dictionary<ProviderPlatforms, List<GlobalService>>();

		public static void Register(ProviderPlatforms platform, GlobalService service)
		{
			if (ReferenceEquals(platform, null))
				throw new ArgumentNullException("platform");
			if (ReferenceEquals(service, null))
				throw new ArgumentNullException("service");
			lock (ms_services)
			{
				List<GlobalService> services;
				if (!ms_services.TryGetValue(platform, out services))
				{
					services = new List<GlobalService>();
					ms_services.Add(platform, services);
				}
				services.Add(service);
			}
		}

		/// <summary>
		/// Возвращает последний сервис типа <typeparamref name="T"/>, зарегистрированный для платформы
		/// </summary>
		public static T Get<T>(ProviderPlatforms platform) where T : GlobalService
		{
			lock (ms_services)
			{
				List<GlobalService> services;
				if (ms_services.TryGetValue(platform, out services))
				{
					// Scanning backward lets a later registration override an earlier one; asking
					// for the base GlobalService returns the newest service of any kind.
					for (var i = services.Count - 1; i >= 0; i--)
					{
						var service = services[i] as T;
						if (!ReferenceEquals(service, null))
							return service;
					}
				}
			}
			// Reached when the platform has no list, or no entry of the requested type; the
			// message names both.
			throw new InvalidOperationException(String.Format("Service {0} isn't registered for platform {1}", typeof(T).Name, platform));
		}
	}
}
