using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Security.Principal;

using PInvoke.Windows.WinHttp;

namespace AutomaticProxy
{
	/// <summary>
	/// Implements proxy detection using WinHTTP and the current user's
	/// IE proxy settings.
	/// </summary>
	public class AutoProxy : IWebProxy
	{
		public IWebProxy FallbackProxy;
		public Uri ProxyAddress;
		public List<string> BypassHosts = new List<string>();
		public bool UseIE = true;
		public bool FoundIESettings = false;
		public DateTime IETime = DateTime.MinValue;
		public TimeSpan IECacheDuration = new TimeSpan(0, 10, 0); // 10 minutes
		public string IEProxyAddress;
		public string IEProxyBypass;
		public bool SetThreadPrincipal = true;
		public bool UseWinHttp = true;
		public Uri ConfigScript;
		public bool AutoDetect = true;
		public bool UseWinHttpProxy;

		public bool CheckProxyConnection = true;
		private Dictionary<string, ConnectionTestResult> ProxyStatus =
			new Dictionary<string, ConnectionTestResult>(System.StringComparer.OrdinalIgnoreCase);
		private TimeSpan ProxyStatusCacheDuration = new TimeSpan(0, 0, 50);

		#region Constructors

		/// <summary>
		/// Create a new auto proxy object.
		/// </summary>
		public AutoProxy()
		{
		}

		/// <summary>
		/// Create a new auto proxy object, initialized with the given web proxy.
		/// </summary>
		/// <param name="fallback">The proxy object.</param>
		public AutoProxy(WebProxy fallback)
		{
			FallbackProxy = fallback;
		}

		#endregion

		#region Properties

		private ICredentials credentials;
		/// <summary>
		/// Gets or sets the network credentials to send to proxies.
		/// </summary>
		public ICredentials Credentials
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				if (credentials == null)
				{
					IWebProxy fallback = FindFallback();
					if (fallback != null)
						return fallback.Credentials;
					else
						return CredentialCache.DefaultCredentials;
				}
				else
				{
					return credentials;
				}
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (!ReferenceEquals(credentials, value))
				{
					credentials = value;
				}
			}
		}

		#endregion

		#region IWebProxy Members

		/// <summary>
		/// Retrieves the URL of the proxy, given the destination URI.
		/// </summary>
		/// <param name="destination">The URI of the call destination.</param>
		/// <returns>A Uri</returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public Uri GetProxy(Uri destination)
		{
			FindProxyResult result = FindProxy(destination, true, false);
			return result.Url;
		}

		/// <summary>
		/// Checks whether the given host bypasses the proxy.
		/// </summary>
		/// <param name="host">The URI of the call destination.</param>
		/// <returns>True if the proxy is bypassed.</returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool IsBypassed(Uri host)
		{
			FindProxyResult result = FindProxy(host, false, true);
			return result.Bypassed;
		}

		/// <summary>
		/// This structure is used to communicate settings and the results of a
		/// proxy query
		/// </summary>
		public class FindProxyResult
		{
			public FindProxyResult()
			{
				Url = null;
				Bypassed = false;
			}
			/// <summary>
			/// The URL a candidate, either a proxy or the destination url
			/// </summary>
			public Uri Url;
			/// <summary>
			/// Whether the destination is bypassed by the given proxy returned
			/// in Url
			/// </summary>
			public bool Bypassed;
		}

		/// <summary>
		/// Find the proxy to use given the destination.
		/// </summary>
		/// <param name="destination">The URL being accessed.</param>
		/// <param name="getUrl">Set to true to get the URL of the proxy. Set to
		/// false if this information is not needed. The URL will be null if
		/// none is found and the destination Url is stored instead.</param>
		/// <param name="getBypassed">Set to true if bypass should be considered.
		/// Set to false if this infomration is not needed.</param>
		/// <returns>The result.</returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public FindProxyResult FindProxy(Uri destination, bool getUrl,
			bool getBypassed)
		{
			FindProxyResult result = new FindProxyResult();
			bool found = false;
			try
			{
				GetSettings(false);
			}
			catch
			{
			}
			
			ProxyQueryResult queryResult = new ProxyQueryResult();
			// WinHTTP sources are tried in order (auto-detect, config script, static WinHTTP
			// proxy); each later one runs only while nothing has been found, and a failing source
			// clears any partial proxy and bypass lists so they cannot leak into the next attempt.
			if (UseWinHttp && WinHttpEnabled)
			{
				// WinHTTP
				try
				{
					if (!queryResult.Found && AutoDetect)
					{
						// Detect
						AutoProxyOptions detectProxyOptions = new AutoProxyOptions();
						detectProxyOptions.Flags = AutoProxyFlag.AutoDetect;
						detectProxyOptions.AutoDetectFlags =
							AutoDetectType.Dhcp | AutoDetectType.DnsA;
						ProxyQuery(destination, detectProxyOptions, queryResult);
					}
				}
				catch (Exception ex)
				{
					queryResult.Errors.Add(ex);
					queryResult.ClearProxies();
				}

				try
				{
					if (!queryResult.Found && ConfigScript != null)
					{
						// Configuration script (must be preceded by detection)
						AutoProxyOptions scriptProxyOptions = new AutoProxyOptions();
						scriptProxyOptions.Flags = AutoProxyFlag.ConfigUrl;
						scriptProxyOptions.AutoConfigUrl = ConfigScript.ToString();
						ProxyQuery(destination, scriptProxyOptions, queryResult);
					}
				}
				catch (Exception ex)
				{
					queryResult.Errors.Add(ex);
					queryResult.ClearProxies();
				}
			
				try
				{
					if (!queryResult.Found && UseWinHttpProxy)
					{
						// Static WinHTTP proxy
						ProxyQuery(destination, new AutoProxyOptions(), queryResult);
					}
				}
				catch (Exception ex)
				{
					queryResult.Errors.Add(ex);
					queryResult.ClearProxies();
				}

				// Check if proxies can connect; choose a proxy from the sorted
				// list and use it
				if (queryResult.Found)
				{
					// The assignment inside the condition is deliberate: the bypass flag is stored
					// on the result and also decides whether the destination itself is returned.
					if (result.Bypassed = BypassMatch(queryResult.BypassHosts, destination.Host))
					{
						result.Url = destination;
					}
					else if (queryResult.Proxies.Count > 0)
					{
						try
						{
							// With a single candidate no connection test is made; that one proxy
							// is used as-is further down.
							if (queryResult.Proxies.Count > 1)
							{
								foreach (Uri proxy in queryResult.Proxies)
								{
									if (proxy != null)
									{
										string proxyString = proxy.ToString();
										if (proxyString.Length > 0)
										{
											bool queryNetwork = true;
											bool canConnect = false;

											// Check cached connection status
											if (ProxyStatus.ContainsKey(proxyString))
											{
												ConnectionTestResult cachedResult = ProxyStatus[proxyString];
												TimeSpan cacheDuration = DateTime.Now - cachedResult.Time;
												// Allow negative values, which happens when the user
												// changes their system time; in this case,
												// just re-test that proxy.
												if (cacheDuration < ProxyStatusCacheDuration && cacheDuration.TotalSeconds >= 0)
												{
													canConnect = cachedResult.Connected;
													queryNetwork = false;
												}
											}

											// Need new results
											if (queryNetwork)
											{
												try
												{
													canConnect = WinHttp.InternetCheckConnection(
														proxy.ToString(), 0, 0);
												}
												catch
												{
												}
												// Failed tests are cached too, so an unreachable
												// proxy is not probed again on every request within
												// the cache window.
												ProxyStatus[proxyString] =
													new ConnectionTestResult()
													{
														Connected = canConnect,
														Time = DateTime.Now
													};
											}

											if (canConnect)
											{
												result.Url = proxy;
												break;
											}
										}
									}
								}
							}
						}
						catch
						{
						}

						// If none worked, return the first one anyway (PAC returns default
						// instead of direct--this prevents that problem).
						if (result.Url == null)
						{
							Uri proxy = queryResult.Proxies[0];
							if (proxy != null && proxy.ToString().Length > 0)
							{
								result.Url = proxy;
							}
							else
							{
								result.Url = destination;
							}
						}
					}
					else
					{
						// No proxy specified; direct connection; return destination
						result.Url = destination;
					}
					// Once any WinHTTP source answered, the IE settings and fallback proxy below
					// are skipped, even when the answer is a direct connection.
					found = true;
				}
			}

			// IE
			if (!found)
			{
				if (ProxyAddress != null)
				{
					// got WinHTTP setting
					if (result.Bypassed = BypassMatch(BypassHosts, destination.Host))
					{
						result.Url = destination;
					}
					else
					{
						result.Url = ProxyAddress;
					}
				}
				else
				{
					// fallback
					IWebProxy fallback = FindFallback();
					if (fallback == null)
					{
						result.Url = destination;
					}
					else
					{
						// Reading Credentials never yields null while a fallback exists, because
						// the getter falls back to the fallback's credentials or the default ones;
						// the block keeps the fallback carrying the same credentials as this
						// object.
						ICredentials myCredentials = Credentials;
						if (myCredentials == null)
						{
							Credentials = fallback.Credentials;
						}
						else
						{
							if (!ReferenceEquals(fallback.Credentials, myCredentials))
							{
								fallback.Credentials = myCredentials;
							}
						}
						
						// Only the parts the caller asked for are queried, so GetProxy and
						// IsBypassed each make a single call on the fallback.
						if (getUrl)
						{
							result.Url = fallback.GetProxy(destination);
						}
						if (getBypassed)
						{
							result.Bypassed = fallback.IsBypassed(destination);
						}
					}
				}
			}

			return result;
		}

		#endregion

		/// <summary>
		/// Load the current user's IE proxy settings
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void GetSettings(bool refresh)
		{
			if (UseIE && UseWinHttp)
			{
				// Settings are reloaded when forced, when older than IECacheDuration (10 minutes
				// by default), or when the clock moved backwards past IETime.
				if (refresh || DateTime.Now - IETime > IECacheDuration || (DateTime.Now - IETime).TotalSeconds < 0)
				{
					if (WinHttpEnabled)
					{
						// Previous values are cleared first so a setting removed from IE does not
						// survive the reload.
						ProxyAddress = null;
						ConfigScript = null;
						BypassHosts.Clear();
						IEProxyAddress = null;
						IEProxyBypass = null;
						
						// The principal policy is applied at most once per instance; the flag is
						// set before the attempt, so a failure is not retried.
						if (SetThreadPrincipal && !setPrincipalDone)
						{
							try
							{
								setPrincipalDone = true;
								AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
								Thread.CurrentPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
							}
							catch
							{
							}
						}

						CurrentUserIEProxyConfig config = new CurrentUserIEProxyConfig();
						try
						{
							if (!WinHttp.WinHttpGetIEProxyConfigForCurrentUser(ref config))
							{
								// Any failure throws before FoundIESettings and IETime are
								// updated, so the next call tries again; FindProxy swallows this
								// exception.
								throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
							}
							AutoDetect = config.AutoDetect;
							if (config.AutoConfigUrl != IntPtr.Zero)
							{
								ConfigScript = CreateProxyUrl(Marshal.PtrToStringUni(config.AutoConfigUrl));
							}
							if (config.Proxy != IntPtr.Zero)
							{
								IEProxyAddress = Marshal.PtrToStringUni(config.Proxy);
								ProxyAddress = CreateProxyUrl(IEProxyAddress);
							}
							if (config.ProxyBypass != IntPtr.Zero)
							{
								IEProxyBypass = Marshal.PtrToStringUni(config.ProxyBypass);
	
								// Entries are split on semicolons and whitespace; empty strings
								// may be added, and BypassMatch treats them as patterns matching
								// only an empty host.
								string[] bypassServers = Regex.Split(IEProxyBypass, @"[;\s]+");
								foreach (string server in bypassServers)
								{
									BypassHosts.Add(server);
								}
							}
							FoundIESettings = true;
						}
						finally
						{
							try
							{
								if (config.AutoConfigUrl != IntPtr.Zero)
								{
									Marshal.FreeHGlobal(config.AutoConfigUrl);
									config.AutoConfigUrl = IntPtr.Zero;
								}
							}
							catch
							{
							}
							try
							{
								if (config.Proxy != IntPtr.Zero)
								{
									Marshal.FreeHGlobal(config.Proxy);
									config.Proxy = IntPtr.Zero;
								}
							}
							catch
							{
							}
							try
							{
								if (config.ProxyBypass != IntPtr.Zero)
								{
									Marshal.FreeHGlobal(config.ProxyBypass);
									config.ProxyBypass = IntPtr.Zero;
								}
							}
							catch
							{
							}
						}
						IETime = DateTime.Now;
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void ProxyQuery(Uri destination, AutoProxyOptions opts,
			ProxyQueryResult res)
		{
			// Try without automatic logon first; retry with it only if
			// the login fails.
			opts.AutoLoginIfChallenged = false;

			bool retry;
			do
			{
				IntPtr session = IntPtr.Zero;
				ProxyInfo pi = new ProxyInfo();
				try
				{
					retry = false;
					// A fresh session is opened and closed on every pass, so no WinHTTP handle
					// outlives the call.
					session = WinHttp.WinHttpOpen("auto proxy agent/1.0",
						AccessType.DefaultProxy, WinHttp.NoProxyName, WinHttp.NoProxyBypass, 0);
					if (session == IntPtr.Zero)
					{
						throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
					}
					string destString = destination.ToString();
					if (!WinHttp.WinHttpGetProxyForUrl(session, destString, ref opts, ref pi))
					{
						int lastError = Marshal.GetLastWin32Error();
						if (lastError == 12015
							&& !opts.AutoLoginIfChallenged)
						{
							opts.AutoLoginIfChallenged = true;
							retry = true;
						}
						else
						{
							// Any other failure, or 12015 again after logon was already enabled,
							// ends the loop with an exception.
							throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
						}
					}
					else
					{
						if (pi.Proxy != IntPtr.Zero)
						{
							string proxyString = Marshal.PtrToStringUni(pi.Proxy);
							string[] proxyServers = Regex.Split(proxyString, @"[;\s]+");
							foreach (string server in proxyServers)
							{
								// Entries that cannot be turned into a URI are dropped; the list
								// may therefore end up empty while Found is still set.
								Uri proxy = CreateProxyUrl(server);
								if (proxy != null)
								{
									res.Proxies.Add(proxy);
								}
							}
						}
						if (pi.ProxyBypass != IntPtr.Zero)
						{
							string proxyBypassString = Marshal.PtrToStringUni(pi.ProxyBypass);
							string[] bypassServers = Regex.Split(proxyBypassString, @"[;\s]+");
							foreach (string server in bypassServers)
							{
								res.BypassHosts.Add(server);
							}
						}

						// Found means WinHTTP returned a result, even one with no proxy at all,
						// which the caller treats as a direct connection.
						res.Found = true;
					}
				}
				finally
				{
					try
					{
						if (pi.Proxy != IntPtr.Zero)
						{
							Marshal.FreeHGlobal(pi.Proxy);
							pi.Proxy = IntPtr.Zero;
						}
					}
					catch
					{
					}
					try
					{
						if (pi.ProxyBypass != IntPtr.Zero)
						{
							Marshal.FreeHGlobal(pi.ProxyBypass);
							pi.ProxyBypass = IntPtr.Zero;
						}
					}
					catch
					{
					}
					try
					{
						if (session != IntPtr.Zero)
						{
							WinHttp.WinHttpCloseHandle(session);
							session = IntPtr.Zero;
						}
					}
					catch
					{
					}
				}
			}
			while (retry);
		}

		/// <summary>
		/// A class to store the results of the proxy query
		/// </summary>
		public class ProxyQueryResult
		{
			/// <summary>
			/// Whether any settings were found
			/// </summary>
			public bool Found;
			/// <summary>
			/// A list of proxies to use and test. Each item can be null or a
			/// zero-length string to indicate direct connection.
			/// </summary>
			public List<Uri> Proxies = new List<Uri>();
			/// <summary>
			/// Hosts to bypass
			/// </summary>
			public List<string> BypassHosts = new List<string>();
			/// <summary>
			/// Errors thrown while trying to find proxies.
			/// </summary>
			public List<Exception> Errors = new List<Exception>();
			/// <summary>
			/// Clears proxies and bypass hosts
			/// </summary>
			public void ClearProxies()
			{
				Proxies.Clear();
				BypassHosts.Clear();
			}
		}

		public static Uri CreateProxyUrl(string url)
		{
			Uri result = null;
			if (!string.IsNullOrEmpty(url))
			{
				try
				{
					if (url.StartsWith("//"))
					{
						url = "http:" + url;
					}
					else
					{
						if (url.IndexOf("://") == -1)
						{
							url = "http://" + url;
						}
					}
					result = new Uri(url);
				}
				catch
				{
				}
			}
			return result;
		}

		public static string RemoveQueryString(Uri url)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0}://{1}" , url.Scheme, url.Host);
			bool needsPort = (!string.Equals(url.Scheme, "http", StringComparison.OrdinalIgnoreCase)
				|| url.Port != 80)
				&& (!string.Equals(url.Scheme, "https", StringComparison.OrdinalIgnoreCase)
				|| url.Port != 443);
			if (needsPort)
			{
				sb.AppendFormat(":{0}", url.Port);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Patterns match the whole host case-insensitively, with "*" as the only wildcard, so
		/// "*.corp" matches "x.corp" but not "x.corp.net". Any error counts as no match.
		/// </summary>
		public static bool BypassMatch(List<string> list, string dest)
		{
			string hostAndPort;
			try
			{
				hostAndPort = dest;

				int idx = dest.IndexOf("://");
				if (idx != -1)
				{
					int fromSchemeToHost = idx + 3;
					hostAndPort = dest.Length > fromSchemeToHost ?
						dest.Substring(fromSchemeToHost) : "";
				}

				foreach (string bypass in list)
				{
					// "<local>" matches any host without a dot, such as "intranet".
					if (string.Equals(bypass, @"<local>", StringComparison.InvariantCultureIgnoreCase))
					{
						// http://msdn.microsoft.com/library/en-us/wininet/wininet/proxy_servers.asp
						// "A local name is one that does not contain a period"
						if (hostAndPort.IndexOf('.') == -1)
						{
							return true;
						}
						continue;
					}

					try
					{
						string pattern = @"^" + Regex.Escape(bypass).Replace(@"\*", ".*") + @"$";
						if (Regex.IsMatch(hostAndPort, pattern, RegexOptions.IgnoreCase))
						{
							return true;
						}
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Checks whether WinHTTP is enabled on the platform. Automatically
		/// handles failure, only returning true if WinHTTP loads.
		/// </summary>
		public static bool WinHttpEnabled
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				// The platform check runs once per process; 0 is stored before the call so an
				// exception leaves WinHTTP marked as unavailable.
				if (winHttpEnabled == -1)
				{
					winHttpEnabled = 0;
					try
					{
						winHttpEnabled = WinHttp.WinHttpCheckPlatform() ? 1 : 0;
					}
					catch
					{
					}
				}

				return winHttpEnabled == 1;
			}
		}
		private static int winHttpEnabled = -1;

		#region Private Methods

		/// <summary>
		/// Select the fallback proxy to use. This function will apply the
		/// system web proxy if none has been explicitly specified.
		/// </summary>
		private IWebProxy FindFallback()
		{
			IWebProxy fallback = FallbackProxy;

			// get default
			if (fallback == null || ReferenceEquals(fallback, this))
			{
				fallback = WebRequest.DefaultWebProxy;
			}
			if (fallback == null || ReferenceEquals(fallback, this))
			{
				fallback = WebRequest.GetSystemWebProxy();
			}
			if (!ReferenceEquals(fallback, this))
			{
				return fallback;
			}

			// nothing was found; return null
			return null;
		}

		bool setPrincipalDone;

		#endregion

		public class ConnectionTestResult
		{
			public bool Connected;
			public DateTime Time = DateTime.MinValue;
		}
	}
}
