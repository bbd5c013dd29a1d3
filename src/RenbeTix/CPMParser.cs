using System.Collections;
using System.Globalization;
using UnityEngine;
using CoreLog = NorleNo;

namespace RenbeTix
{
	public class CPMParser 
	{
		private static int COUNTRY_CODE_LENGHT = 2;

		public CPMParser(){
			
		}
		/// <summary>
		/// Parses "CC-value;CC-value" text, for example "US-1.5;DE-0.8" gives US 1.5 and DE 0.8.
		/// </summary>
		public ArrayList ParseCountryCPMPairs(string stringToParse){

			// Empty input returns a list holding only the default-country pair.
			if (string.IsNullOrEmpty(stringToParse)) {
				return Default ();
			}
			
			ArrayList tempInterstitialCountries = new ArrayList ();
			try
			{
				var tempInterstitialSplit = stringToParse.Split (';');
			
				foreach (var country in tempInterstitialSplit){
				
					var countryParts = country.Split('-');
					CountryCPM tempInterstitialPair = new CountryCPM();
					tempInterstitialPair.Country = countryParts[0].ToUpper();
					float tempCPM = 0;
					// Entries without a dash or a valid number are skipped; the decimal mark is a
					// dot whatever the device's culture.
					if(countryParts.Length > 1 && float.TryParse(countryParts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out tempCPM)){
					
						tempInterstitialPair.CPM = tempCPM;
						// Only two-letter codes or the default-country token are kept, so "USA-2"
						// is dropped.
						if(tempInterstitialPair.Country.Length == COUNTRY_CODE_LENGHT || tempInterstitialPair.Country.ToUpper() == UrlCountryChecker.DEFAULT_COUNTRY.ToUpper()){
						
							tempInterstitialCountries.Add( tempInterstitialPair );
						}
					}
				}
			}
			catch(System.Exception)
			{
				return Default ();
			}
			// Can be empty if no entry passes the checks; the default pair is not added in that
			// case.
			return tempInterstitialCountries;
			
		}
		
		private ArrayList Default() {
			ArrayList tempInterstitialCountries = new ArrayList ();
			CountryCPM tempInterstitialPair = new CountryCPM ();

			tempInterstitialPair = new CountryCPM ();
			tempInterstitialPair.Country = UrlCountryChecker.DEFAULT_COUNTRY.ToUpper();
			tempInterstitialPair.CPM = ECommerceTracker.CPM_DEFAULT_VALUE;

			tempInterstitialCountries.Add (tempInterstitialPair);
			return tempInterstitialCountries;
		}
		
		
	}

	public class CountryCPM{
	
		public string Country { get; set; }
		public float CPM { get; set; }
	}
}
