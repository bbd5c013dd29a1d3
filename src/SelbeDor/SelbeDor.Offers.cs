/*
 * Logs offer-related analytics events through nested classes: the Offers category holds actions,
 * and each action holds label classes whose static LogEvent sends one event to three sinks in
 * turn. Each call goes first to the inherited two-argument LogEvent, then to MicroAnalytics, and
 * last to GameAnalytics as a colon-joined design event. No state is kept here, and the names used
 * come from the generic bases.
 */
using GameAnalyticsSDK;

using SelbeDor.MicroAnalytics;


namespace SelbeDor
{
	/// <summary>
	/// Passes itself as the type argument, as every nested action and label does; each closed
	/// generic base is then a distinct type with its own statics.
	/// </summary>
	public class Offers : CA.AnalyticsCategory<Offers> 
	{
		public Offers() {}		
		
		/// <summary>
		/// Only the label classes define LogEvent, so callers log through them, e.g.
		/// Offers.VideoGift.Displayed.LogEvent().
		/// </summary>
		public class VideoGift : CA.AnalyticsAction<Offers.VideoGift>
		{
			public VideoGift() {}
						
			public class Displayed : CA.AnalyticsLabel<Offers.VideoGift.Displayed>
			{
				public Displayed() {}
				
				/// <summary>
				/// The three sink calls run in order with no try/catch, so an exception from an
				/// earlier sink skips the later ones.
				/// </summary>
				public static void LogEvent()
				{
					// Unqualified, this binds to an inherited two-argument LogEvent rather than to
					// this parameterless method, and the label name is not passed.
					LogEvent(CategoryName, ActionName);
					
					// Qualified twice because inside namespace SelbeDor the bare name
					// MicroAnalytics resolves to the namespace SelbeDor.MicroAnalytics, not to the
					// class.
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					// GameAnalytics reads colons in a design event id as hierarchy separators:
					// names A, B and C give "A:B:C". No numeric value is attached.
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class Skipped : CA.AnalyticsLabel<Offers.VideoGift.Skipped>
			{
				public Skipped() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class Collected : CA.AnalyticsLabel<Offers.VideoGift.Collected>
			{
				public Collected() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			
		}
		
		/// <summary>
		/// Has only a Collected label, so there are no displayed or skipped events to log for this
		/// action.
		/// </summary>
		public class FreeGift : CA.AnalyticsAction<Offers.FreeGift>
		{
			public FreeGift() {}
						
			public class Collected : CA.AnalyticsLabel<Offers.FreeGift.Collected>
			{
				public Collected() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			
		}
		
		public class Continue : CA.AnalyticsAction<Offers.Continue>
		{
			public Continue() {}
						
			/// <summary>
			/// Separate from VideoGift.Displayed, so it resolves its own action name through its
			/// own generic base.
			/// </summary>
			public class Displayed : CA.AnalyticsLabel<Offers.Continue.Displayed>
			{
				public Displayed() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class Skipped : CA.AnalyticsLabel<Offers.Continue.Skipped>
			{
				public Skipped() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class Collected : CA.AnalyticsLabel<Offers.Continue.Collected>
			{
				public Collected() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			
		}
		
		/// <summary>
		/// Only Collected exists here, while ActivateCheckpointInOffers below has all three labels.
		/// </summary>
		public class ActivateCheckpointInStore : CA.AnalyticsAction<Offers.ActivateCheckpointInStore>
		{
			public ActivateCheckpointInStore() {}
						
			public class Collected : CA.AnalyticsLabel<Offers.ActivateCheckpointInStore.Collected>
			{
				public Collected() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			
		}
		
		public class ActivateCheckpointInOffers : CA.AnalyticsAction<Offers.ActivateCheckpointInOffers>
		{
			public ActivateCheckpointInOffers() {}
						
			public class Displayed : CA.AnalyticsLabel<Offers.ActivateCheckpointInOffers.Displayed>
			{
				public Displayed() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			public class Skipped : CA.AnalyticsLabel<Offers.ActivateCheckpointInOffers.Skipped>
			{
				public Skipped() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			/// <summary>
			/// A new label must pass its own class as the type argument, as every label here does.
			/// </summary>
			public class Collected : CA.AnalyticsLabel<Offers.ActivateCheckpointInOffers.Collected>
			{
				public Collected() {}
				
				public static void LogEvent()
				{
					LogEvent(CategoryName, ActionName);
					
					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, LabelName, null);
					
					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, LabelName));
				}
			}
			
			
		}
		
	}

}
