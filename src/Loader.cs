/*
 * Requests sheet data from Google Drive by key and sheet id, reads it into SampleData entries, and
 * logs the first name.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
	public class SampleData
	{
		public string name;

		public float cuteness;
	}

	public string driveKey;

	public int sheetId;

	private SampleData[] samples;

	private void Start()
	{
	}

	private void Update()
	{
		WWWData.RequestReadFromGoogleDrive(driveKey, sheetId, delegate(WWWData data)
		{
			samples = data.GetInstance<SampleData[]>();
			CLog.Log(samples[0].name);
		});
	}
}
