/*
 * A Unity button handler that downloads an audio clip over HTTP with WWW and plays it through the
 * aWord AudioSource. It also holds a helper that renders text as a QR code pixel array, and a
 * coroutine that plays a clip from Resources instead.
 */
using System.Collections;
using System.Collections.Generic;
using ZXing;
using ZXing.QrCode;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using SimpleJSON;

public class test : MonoBehaviour
{
	//--TestButton
	public Button 		bTest;
	public Text 		tTest;
    public AudioSource 	aWord;
    public GameObject 		sA;

    public Image 		iQcode;

    Texture2D encoded;
    //--LoginCode
    private static Color32[] Encode(string textForEncoding, int width, int height)
    {
      var writer = new BarcodeWriter
      {
        Format = BarcodeFormat.QR_CODE,
        Options = new QrCodeEncodingOptions
        {
          Height = height,
          Width = width
        }
      };
      // Write returns the rendered QR image as a Color32 array sized by the Width and Height
      // options.
      return writer.Write(textForEncoding);
    }

    private int GetId()
    {
        return 100;
    }

	private void Start()
	{
	    bTest.onClick.AddListener(OnTestClick);
	}

	private string Lastresult;
	private int sec;
	private int Fixedsec;

	private void OnTestClick()
	{
        // Starting the coroutine by name only works while the method stays named Test.
        StartCoroutine("Test");
    }

    IEnumerator Test()
    {
        Debug.Log("1");

        Debug.Log("2");
        WWW www = new WWW("http://audio.example/test/1_800.ogg");
        // Yielding the WWW pauses the coroutine until the download finishes, so GetAudioClip reads
        // a complete response.
        yield return www;
        aWord.clip = www.GetAudioClip();
        aWord.Play();
    }

    IEnumerator LoadAudioFromNet(string url)
    {
        aWord.clip = Resources.Load<AudioClip>("audio/bridget/char/a");
        aWord.Play();
        yield break;
    }

    private void Update() 
	{
	}

	private void FixedUpdate() 
	{
	}
}
