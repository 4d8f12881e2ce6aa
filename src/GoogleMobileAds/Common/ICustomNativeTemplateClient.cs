using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
	/// <summary>
	/// Client for a custom native template ad.
	/// </summary>
	public interface ICustomNativeTemplateClient
	{

		/// <summary>
		/// Gets the template’s id.
		/// </summary>
		/// <returns>The template identifier.</returns>
		string GetTemplateId();

		/// <summary>
		/// Gets the image asset associated with this ad.
		/// </summary>
		/// <returns>The image associated with this ad or null if no image asset exists for the given key.</returns>
		/// <param name="key">Key for the Image to retrieve.</param>
		 byte[] GetImageByteArray(string key);

		/// <summary>
		/// Gets a list of available asset names.
		/// </summary>
		/// <returns>The available asset names.</returns>
		List<string> GetAvailableAssetNames();

		/// <summary>
		/// Gets the  string asset identified by the given key.
		/// </summary>
		/// <returns> The text for the specified key or null if a no matching asset
		/// is found.</returns>
		/// <param name="key">Key for the text asset to be retrieved..</param>
		string GetText(string key);

		/// <summary>
		/// Performs a click on the assetname.
		/// </summary>
		/// <param name="assetName">Asset name.</param>
	    void PerformClick(string assetName);

		/// <summary>
		/// Records the impression.
		/// </summary>
	    void RecordImpression();

	}
}
