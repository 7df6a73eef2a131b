using UnityEngine;

/// <summary>
/// Pause animation: a plane icon hops along a ring of marks every half second of unscaled time, so
/// it keeps moving while the game is paused.
/// </summary>
public class HUDResumeGame : MonoBehaviour {

    public RectTransform[] tracos;
    HUDTracoFade[] tracosFades;
    public RectTransform aviao;
    private float time;

    public bool executar;

    int index;

	// Use this for initialization
	void Start () {
        // Starts at 3; the first updateAviaoPosition advances it to 4.
        index = 3;
        tracosFades = new HUDTracoFade[tracos.Length];

        for (int i = 0; i < tracos.Length; i++) {
            tracosFades[i] = tracos[i].GetComponent<HUDTracoFade>();
        }

        updateAviaoPosition();
        float delayBase = 0.04f;
        // Staggers a trail behind the plane on the 25 marks that follow its index, wrapping past the
        // end as updateAviaoPosition does.
        for (int y = 0; y < 25; y++) {
            tracosFades[(index + 1 + y) % tracos.Length].fadeOut(delayBase * y);
        }
	}

    public void updateAviaoPosition() {
        // Wraps the index back to 0 after the last mark.
        index = index + 1 >= tracos.Length ? 0 : index + 1;
        aviao.transform.SetParent(tracos[index].transform, true);
        aviao.anchoredPosition = Vector2.zero;
        aviao.transform.localEulerAngles = new Vector3(0, 0, 195);

        // The mark 25 steps ahead is faded, wrapping past the end; this assumes tracos has more
        // than 25 entries.
        int forFade = index + 25;
        forFade = forFade >= tracos.Length ? forFade - tracos.Length : forFade;
        tracosFades[forFade].fadeOut(1);

        tracosFades[index].fadeIn();
    }
	
	// Update is called once per frame
	void Update () {
        time += Time.unscaledDeltaTime;

        if (time > 0.5f) {
            time = 0;
            updateAviaoPosition();
        }
	}
}
