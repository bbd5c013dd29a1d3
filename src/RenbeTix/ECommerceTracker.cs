/*
 * Parses three CPM strings from GTMParameters in Start, one list each for video, fullscreen and
 * banner ads. It then looks up the player's country in the chosen list.
 */
using System.Collections.Generic;
using UnityEngine;
using RenbeTix;
using System.Linq;

namespace RenbeTix
{
	public class ECommerceTracker : MonoBehaviour {
		public static float CPM_DEFAULT_VALUE = 0;
		
		private string staticProvider;
		private string  videoProvider;
		private string  bannerProvider;

		private List<CountryCPM> countriesCPMVideo;
		private List<CountryCPM> countriesCPMFullscreen;
		private List<CountryCPM> countriesCPMBanner;

		// Use this for initialization
		void Start () {
			CPMParser parser = new CPMParser();
			countriesCPMVideo = parser.ParseCountryCPMPairs(GTMParameters.CPMVideo).Cast<CountryCPM>().ToList();
			countriesCPMFullscreen = parser.ParseCountryCPMPairs(GTMParameters.CPMFullscreen).Cast<CountryCPM>().ToList();
			countriesCPMBanner = parser.ParseCountryCPMPairs(GTMParameters.CPMBanner).Cast<CountryCPM>().ToList();
		}
		
		public CountryCPM GetCMPCountryPair(CPMAdTypes type){
			// VIDEO and FULLSCREEN pick their own lists. Any other type uses the banner list.
			return GetCMPCountryPair(type == CPMAdTypes.VIDEO ? countriesCPMVideo : type == CPMAdTypes.FULLSCREEN ? countriesCPMFullscreen : countriesCPMBanner);
		}

		/// <summary>
		/// Lookup must come after Start, since the lists are null before it runs.
		/// </summary>
		private CountryCPM GetCMPCountryPair(List<CountryCPM> CMPs){
			var countryCode = PlayerPrefsAdapter.Country.ToUpper();

			// Codes are compared upper-cased. A missing country falls back to the default
			// country's entry, if the list has one.
			if(!CMPs.Any(x => x.Country.ToUpper() == countryCode))
			{
				if(CMPs.Any(x => x.Country.ToUpper() == UrlCountryChecker.DEFAULT_COUNTRY.ToUpper()))
				{
					countryCode = UrlCountryChecker.DEFAULT_COUNTRY.ToUpper();
				}
				else
				{
					// With neither entry present, a fresh pair with CPM_DEFAULT_VALUE is returned.
					return new CountryCPM{Country = UrlCountryChecker.DEFAULT_COUNTRY, CPM = CPM_DEFAULT_VALUE};
				}
			}

			return CMPs.First(x => x.Country.ToUpper() == countryCode);
		}
		public void OnButtonClick(){

		}
		public void OnButtonClick2(){
		}
		public void OnButtonClick3(){
			
		}
		public void OnButtonClick4(){
			
		}
		public void OnButtonClick5(){
			
		}
		public void OnButtonClick6(){
			
		}
	}
}
