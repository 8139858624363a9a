/*
 * Drives movie playback through the attached MediaPlayerCtrl and keeps two flags: whether a movie
 * was started and whether playback is paused. PlayMovie loads a file URL, sets the started flag
 * and hides the MeshRenderer. Play shows the renderer again. While a movie is started, Update
 * polls the player and clears the started flag when the player reports ERROR. Reset reapplies the
 * stored pause or play choice to the player.
 */
using UnityEngine;

public class MovieManager : MonoBehaviour
{
    public MediaPlayerCtrl _mediaPlayerCtrl;
    
    private bool _isStart = false;
    private bool _isPause = false;

    private string _strBaseDownloadingURL = string.Empty;

    
    public bool IsActive()
    {
        return _isStart;
    }

    public bool IsPause()
    {
        return _isPause;
    }

    //파일명.확장자(ex.Movie_opening.mp4)를 넣어준다.
    public void PlayMovie(string name)
    {
		try
		{ 
			// The URL is built from the asset-bundle download folder plus a movie subfolder, and
			// name must include the extension.
			string path = string.Format("file:///{0}/movie/{1}", ClientGlobalDefine.GetAssetBundlePathToDownloading(), name);

			if (path == string.Empty)
			{
				Clear();
				return;
			}

			_mediaPlayerCtrl.Load(path);
		}
		catch{
			Clear();
      
            return;
        }
        _isStart = true;
        _isPause = false;

        // The renderer stays hidden after loading and only becomes visible once Play is called.
        gameObject.GetComponent<MeshRenderer>().enabled = false;
    }

    public void Clear()
    {
        _isStart = false;
    }

    public void Pause()
    {
        _mediaPlayerCtrl.Pause();
        _isPause = true;
    }

    public void Play()
    {
        _isPause = false;
        _mediaPlayerCtrl.Play();
        gameObject.GetComponent<MeshRenderer>().enabled = true;     // 동영상 출력가능 상태
    }

    public float GetCurrentPointValue()
    {
        return _mediaPlayerCtrl.GetSeekBarValue();
    }

    public void SetPointValue(float value)
    {
        _mediaPlayerCtrl.SetSeekBarValue(value);
    }
    
    public int GetSeekPosition()
    {
        return _mediaPlayerCtrl.GetSeekPosition();
    }

    public MediaPlayerCtrl.MEDIAPLAYER_STATE GetCurrentState()
    {
        return _mediaPlayerCtrl.GetCurrentState();
    }

    public void Update()
    {
        // Nothing is polled until PlayMovie succeeds. After Clear, an ERROR state is no longer
        // checked.
        if (false == _isStart)
            return;

        MediaPlayerCtrl.MEDIAPLAYER_STATE state = _mediaPlayerCtrl.GetCurrentState();

        switch (state)
        {
            case MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR:
                {
                    Clear();
                }
                break;
        }
    }

	public void Reset()
	{
        try
        {
            // Any exception from the player is swallowed, so Reset never throws.
            if (_isPause == true)
                _mediaPlayerCtrl.Pause();
            else
                _mediaPlayerCtrl.Play();
        }
        catch
        {
            
        }        
	}
}
