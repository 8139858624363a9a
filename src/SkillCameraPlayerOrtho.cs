/*
 * Animates an orthographic camera through two independent sequences of a skill. Position entries
 * from cameraOrthoTransform advance in LateUpdate, and size entries from cameraOrthoSize advance
 * in Update. PlayTransform or PlaySize starts one entry by index, and an index of -1 marks that
 * track idle. Each entry blends from the value the previous one reached to a goal chosen by its
 * input type. When an entry finishes, the camera snaps back to the pose or size captured at entry
 * 0, while currPos or currSize keep the goal for the next entry to start from.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// One position step: toOffsetType chooses how the goal is computed, frame is its length, and
/// aniCurve maps 0..1 progress to the blend.
/// </summary>
[System.Serializable]
public class SkillCameraOrthoTransform
{
    public SkillCameraOrthoInputType toOffsetType;
    public Vector3 toOffset;
    public float frame;

    public AnimationCurve aniCurve;
}

[System.Serializable]
public class SkillCameraOrthoSize
{
	public SkillCameraOrthoInputType toSizeType;
	public float toSize;
    public float frame;

	public AnimationCurve aniCurve;
}

public class SkillCameraPlayerOrtho : MonoBehaviour
{
    SkillBase skill;

    // SkillCameraOrthoTransform member
    float currTime;
    float updateTime;
    int index;
    int cameraOrthoTransformCount;
    Vector3 startPos;
    Vector3 currPos;
    Vector3 startRight;
    Vector3 startUp;

    SkillCameraOrthoTransform scot;


    // SkillCameraOrthoSize member
    float currTimeSize;
    float updateTimeSize;
    int indexSize;
    int cameraOrthoSizeCount;
    float startSize;
    float currSize;

    SkillCameraOrthoSize scos;



    Vector3 from;
    Vector3 to;
    float fromSize;
    float toSize;
    CameraControler cameraController;
    Camera mainCamera;
    MainActorEffect mae;


    void Awake()
    {
        // Both tracks start idle; IsPlaying is true while either one runs.
        index = -1;
        indexSize = -1;
        mainCamera = Camera.main;
        cameraController = Camera.main.GetComponent<CameraControler>();
    }

    public bool IsPlaying()
    {
        return IsPlayingTransform() || IsPlayingSize();
    }

    bool IsPlayingTransform()
    {
        return index >= 0;
    }

    bool IsPlayingSize()
    {
        return indexSize >= 0;
    }

    public void PlayTransform(SkillBase _skill, int _index)
    {
        skill = _skill;

        cameraOrthoTransformCount = skill.cameraOrthoTransform.Length;
        // Only entry 0 records the start pose, so later INPUT offsets use the camera's axes from
        // when the sequence began, and every finish resets to that pose.
        if (_index == 0)
        {
            startPos = transform.localPosition;
            startRight = transform.right;
            startUp = transform.up;
        }

        currPos = transform.localPosition;

        if (cameraOrthoTransformCount > 0)
        {
            PlayTransformEntity(_index);
        }
    }

    public void PlaySize(SkillBase _skill, int _index)
    {
        skill = _skill;

        cameraOrthoSizeCount = skill.cameraOrthoSize.Length;
        // Without a main camera, currSize keeps its old value and the next entry starts from it.
        if (mainCamera)
        {
            if (_index == 0)
                startSize = mainCamera.orthographicSize;

            currSize = mainCamera.orthographicSize;
        }

        if (cameraOrthoSizeCount > 0)
        {
            PlaySizeEntity(_index);
        }
    }


    void PlayTransformEntity(int _index)
    {
        currTime = 0f;
        index = _index;
        // _index is used directly and must lie within the array.
        scot = skill.cameraOrthoTransform[index];

        // Frames become seconds at 0.0333 each, e.g. 15 frames last about 0.5 s; a count of 0 ends
        // the entry on its first update.
        updateTime = scot.frame * 0.0333f;

        from = currPos;
        to = GetPoint(scot.toOffsetType, scot.toOffset);
    }

    void PlaySizeEntity(int _index)
    {
        currTimeSize = 0f;
        indexSize = _index;
        scos = skill.cameraOrthoSize[indexSize];

        updateTimeSize = scos.frame * 0.0333f;

        fromSize = currSize;
        toSize = GetSize(scos.toSizeType, scos.toSize);
    }


    void Update()
    {
        UpdateCameraSize(Time.deltaTime);
    }

    void LateUpdate()
    {
        UpdateCameraTransform(Time.deltaTime);
    }

    void UpdateCameraTransform(float deltaTime)
    {
        if (IsPlayingTransform())
        {
            currTime += deltaTime;

            float delta = 1.0f;
            float aniCurveVal = 0.0f;
            if (currTime < updateTime)
            {
                delta = currTime / updateTime;
            }
            else
            {
                // currPos keeps the goal so the next entry can chain from it, but PlayEndTransform
                // puts the camera back at startPos.
                currPos = to;
                index = -1;

                PlayEndTransform();
                return;
            }

            aniCurveVal = scot.aniCurve.Evaluate(delta);

            Vector3 line = to - from;
            float dist = line.magnitude;
            line.Normalize();

            currPos = from + (line * dist * aniCurveVal);


            // transform > localPosition
            if (mainCamera)
                mainCamera.transform.localPosition = currPos;
        }
    }

    void UpdateCameraSize(float deltaTime)
    {
        if (IsPlayingSize())
        {
            currTimeSize += deltaTime;

            float delta = 1.0f;
            float aniCurveVal = 0.0f;
            if (currTimeSize < updateTimeSize)
            {
                delta = currTimeSize / updateTimeSize;
            }
            else
            {
                currSize = toSize;
                indexSize = -1;

                PlayEndSize();
                return;
            }

            aniCurveVal = scos.aniCurve.Evaluate(delta);

            float line = toSize - fromSize;

            currSize = fromSize + (line * aniCurveVal);


            // size
            if (mainCamera)
            {
                mainCamera.orthographicSize = currSize;

                // MainActorEffect is looked up until found and is given the new size each frame.
                if (mae == null)
                    mae = mainCamera.GetComponent<MainActorEffect>();

                if (mae != null)
                    mae.UpateOrthographicSize(currSize);
            }
        }
    }


    void PlayEndTransform()
    {
        if (mainCamera)
            mainCamera.transform.localPosition = startPos;
    }

    void PlayEndSize()
    {
        if (mainCamera)
        {
            mainCamera.orthographicSize = startSize;

            if (mae == null)
                mae = mainCamera.GetComponent<MainActorEffect>();

            if (mae != null)
                mae.UpateOrthographicSize(startSize);
        }
    }


    Vector3 GetPoint(SkillCameraOrthoInputType type, Vector3 offset)
    {
        switch (type)
        {
            case SkillCameraOrthoInputType.CURRENT:
                return currPos;
            case SkillCameraOrthoInputType.INPUT:
                Vector3 camPos = currPos;
                // INPUT ignores offset.z and moves within the plane of the start right and up
                // axes.
                camPos += startRight * offset.x;
                camPos += startUp * offset.y;
                return camPos;
            case SkillCameraOrthoInputType.SELF:
                // SELF and TARGET place the camera 35 units back along the controller's view
                // direction from the unit; TARGET gives the world origin when there is no target
                // tile or unit on it.
                Vector3 self = skill.Owner.transform.position - cameraController.viewDirection * 35;
                return self;
            case SkillCameraOrthoInputType.TARGET:
                Vector3 target = Vector3.zero;
                if (BattleController.skillTargetTile && BattleController.skillTargetTile.tileOnUnit)
                    target = BattleController.skillTargetTile.tileOnUnit.Trans.position - cameraController.viewDirection * 35;
                return target;
            default:
                return startPos;
        }
    }


    float GetSize(SkillCameraOrthoInputType type, float _size)
    {
        switch (type)
        {
            // INPUT is an absolute size, not an offset; other types except CURRENT return the
            // start size.
            case SkillCameraOrthoInputType.CURRENT:
                return currSize;
            case SkillCameraOrthoInputType.INPUT:
                return _size;
            default:
                return startSize;
        }
    }
}
