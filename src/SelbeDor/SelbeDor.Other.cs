/*
 * Logs miscellaneous analytics events through the same category, action and label nesting as
 * Offers. Each label's static LogEvent forwards to three sinks in order: the inherited
 * two-argument LogEvent, MicroAnalytics with a null fourth argument, and a GameAnalytics design
 * event. Labels carry no values; the event name alone is what gets recorded, so a platform, a
 * detected app or a metric must be chosen by calling the matching label class. Nothing here holds
 * state or decides which label to log.
 */
using GameAnalyticsSDK;

using SelbeDor.MicroAnalytics;


namespace SelbeDor
{
	/// <summary>
	/// Self-referencing generic base, like Offers; nested actions and labels follow the same
	/// pattern so their static names are resolved per class.
	/// </summary>
	public class Other : CA.AnalyticsCategory<Other> 
	{
		public Other() {}		
		
		/// <summary>
		/// Two labels, Mobile and TV, one of which a caller picks and logs.
		/// </summary>
		public class Platform : CA.AnalyticsAction<Other.Platform>
		{
			public Platform() {}
						
			public class Mobile : CA.AnalyticsLabel<Other.Platform.Mobile>
			{
				public Mobile() {}
				
				public static void LogEvent()
				{
					// The two-argument call receives no label, so this sink cannot tell Mobile
					// from TV unless it gets that elsewhere.
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class TV : CA.AnalyticsLabel<Other.Platform.TV>
			{
				public TV() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			
		}
		
		/// <summary>
		/// Each label is a separate event; reporting several apps means calling several LogEvent
		/// methods, and None is logged the same way as any other label.
		/// </summary>
		public class InstalledAppsReporter : CA.AnalyticsAction<Other.InstalledAppsReporter>
		{
			public InstalledAppsReporter() {}
						
			public class FTL2 : CA.AnalyticsLabel<Other.InstalledAppsReporter.FTL2>
			{
				public FTL2() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					// With names A, B and C the design event id is "A:B:C"; a colon inside any
					// name would add a hierarchy level in GameAnalytics.
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class GeometryRace : CA.AnalyticsLabel<Other.InstalledAppsReporter.GeometryRace>
			{
				public GeometryRace() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class JumpBuddies : CA.AnalyticsLabel<Other.InstalledAppsReporter.JumpBuddies>
			{
				public JumpBuddies() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class SheepFrenzy2 : CA.AnalyticsLabel<Other.InstalledAppsReporter.SheepFrenzy2>
			{
				public SheepFrenzy2() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					// The null fourth argument is passed by every label in both files.
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class SplashyDots : CA.AnalyticsLabel<Other.InstalledAppsReporter.SplashyDots>
			{
				public SplashyDots() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class BubblegumHero : CA.AnalyticsLabel<Other.InstalledAppsReporter.BubblegumHero>
			{
				public BubblegumHero() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class MascotDunks : CA.AnalyticsLabel<Other.InstalledAppsReporter.MascotDunks>
			{
				public MascotDunks() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class MyPixels : CA.AnalyticsLabel<Other.InstalledAppsReporter.MyPixels>
			{
				public MyPixels() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			/// <summary>
			/// An ordinary label with no special handling here; any meaning of "no match" is left
			/// to the caller.
			/// </summary>
			public class None : CA.AnalyticsLabel<Other.InstalledAppsReporter.None>
			{
				public None() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			
		}
		
		/// <summary>
		/// ContainerVersion logs only a fixed event name: no version value is passed to any of the
		/// three sinks.
		/// </summary>
		public class CustomMetrics : CA.AnalyticsAction<Other.CustomMetrics>
		{
			public CustomMetrics() {}
						
			public class ContainerVersion : CA.AnalyticsLabel<Other.CustomMetrics.ContainerVersion>
			{
				public ContainerVersion() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					// NewDesignEvent is called with the id alone, so GameAnalytics receives a
					// count of occurrences, not a metric value.
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			
		}
		
		/// <summary>
		/// As with CustomMetrics, the ExperimentKey label sends no key value, only the event
		/// itself.
		/// </summary>
		public class CustomDimensions : CA.AnalyticsAction<Other.CustomDimensions>
		{
			public CustomDimensions() {}
						
			public class ExperimentKey : CA.AnalyticsLabel<Other.CustomDimensions.ExperimentKey>
			{
				public ExperimentKey() {}
				
				/// <summary>
				/// Static and parameterless like every LogEvent here, so the event cannot carry
				/// caller data.
				/// </summary>
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					// Called last, after the other two sinks have run.
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			
		}
		
	}

}
