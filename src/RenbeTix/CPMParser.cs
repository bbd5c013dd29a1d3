/*
 * Turns a string such as "us-1.5;gb-0.8" into CountryCPM entries with upper-cased country codes.
 * Null, empty or throwing input yields a single default-country entry.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using CoreLog = NorleNo;

namespace RenbeTix
{
	public class CPMParser 
	{
		private static int COUNTRY_CODE_LENGTH = 2;

		public CPMParser(){
			
		}
		public ArrayList ParseCountryCPMPairs(string stringToParse){

			if (string.IsNullOrEmpty(stringToParse)) {
				return Default ();
			}
			
			ArrayList countriesCPM = new ArrayList ();
			try
			{
				var countries = stringToParse.Split (';');
			
				foreach (var country in countries){
				
					var countryParts = country.Split('-');
					CountryCPM countryCPM = new CountryCPM();
					countryCPM.Country = countryParts[0].ToUpper();
					float cpm = 0;
					// Entries without a dash or a valid number are skipped; the decimal mark is a
					// dot whatever the device's culture.
					if(countryParts.Length > 1 && float.TryParse(countryParts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out cpm)){
					
						countryCPM.CPM = cpm;
						// Keeps two-letter codes and the default country. For "us-1.5;xyz-2;gb",
						// only US 1.5 survives: xyz is dropped unless it is the default country,
						// and gb has no value. Input with no valid entry returns an empty list,
						// not the default.
						if(countryCPM.Country.Length == COUNTRY_CODE_LENGTH || countryCPM.Country.ToUpper() == UrlCountryChecker.DEFAULT_COUNTRY.ToUpper()){
						
							countriesCPM.Add( countryCPM );
						}
					}
				}
			}
			catch(System.Exception)
			{
				return Default ();
			}
			return countriesCPM;
			
		}
		
		/// <summary>
		/// The single entry uses the default country with CPM_DEFAULT_VALUE.
		/// </summary>
		private ArrayList Default() {
			ArrayList countriesCPM = new ArrayList ();
			CountryCPM countryCPM = new CountryCPM ();

			countryCPM.Country = UrlCountryChecker.DEFAULT_COUNTRY.ToUpper();
			countryCPM.CPM = ECommerceTracker.CPM_DEFAULT_VALUE;

			countriesCPM.Add (countryCPM);
			return countriesCPM;
		}
		
		
	}

	public class CountryCPM{
	
		public string Country { get; set; }
		public float CPM { get; set; }
	}
}
