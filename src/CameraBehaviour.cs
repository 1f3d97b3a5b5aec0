/*
 * Camera component whose parent is taken as the player. It does two jobs. First, buildings between
 * the camera and the player are faded by swapping in an alpha shader. A ray covers distancePercent
 * of the way toward the player each frame, buildings no longer hit are restored on the next frame,
 * and objects touching the camera's own trigger box are faded the same way. Second, one UI arrow
 * per rival is placed on the canvas edge pointing toward it, shown only while the rival is alive
 * and off-screen. GameOver destroys all arrows and blocks new ones until the next GameStart.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{
    public Vector3 rayOffset;
    public GameObject arrowPrefab;
    public int arrowOffset;
    Transform _transform;
    Camera _camera;
    /// <summary>
    /// This tint is written to every material when it is faded; alpha 61 of 255 is about 24%
    /// opacity.
    /// </summary>
    public Color32 color = new Color32(112, 124, 174, 61);
    Transform _player;
    List<MeshRenderer> _currentRends, _lastRends;
    RectTransform _canvasRT;

    /// <summary>
    /// For example, with the camera 30 units from the ray point and 80 percent, the ray is 24 units
    /// long and stops short of the player.
    /// </summary>
    [Range(0, 100)]
    public float distancePercent = 80;
    private bool _respawnArrow = true;
    Dictionary<BlackHole.BasePlayer, GameObject> _arrows = new Dictionary<BlackHole.BasePlayer, GameObject>();
    void Start()
    {
        _transform = transform;
        _camera = GetComponent<Camera>();
        _player = _transform.parent;
        _currentRends = new List<MeshRenderer>();
        _lastRends = new List<MeshRenderer>();
        // The added trigger box lets OnTriggerStay and OnTriggerExit fade whatever overlaps the
        // camera.
        gameObject.AddComponent<BoxCollider>().isTrigger = true;
        if (arrowPrefab == null)
        {
            arrowPrefab = Resources.Load<GameObject>("Prefabs/Arrow");
        }
        SoulEngine.EventControl.AddListener<int>(this, "GameStart", OnGameStart);
        SoulEngine.EventControl.AddListener(this, "GameOver", OnGameOver);
        _canvasRT = SoulEngine.UiRoot.uiRoot.UiCanvas.Canvas.GetComponent<RectTransform>();
    }

    void OnDestroy()
    {
        // Arrows are destroyed through the same path as game over before listeners are removed.
        OnGameOver();
        SoulEngine.EventControl.RemoveListener(this);
    }

    void OnGameStart(int value)
    {
        _respawnArrow = true;
    }

    void OnGameOver()
    {
        _respawnArrow = false;
        foreach (var item in _arrows)
        {
            Destroy(item.Value);
        }
        _arrows.Clear();
    }

    void OnTriggerStay(Collider c)
    {
        SetAlpha(c.transform, true);
    }
    void OnTriggerExit(Collider c)
    {
        SetAlpha(c.transform, false);
    }

    void SetAlpha(Transform t, bool alpha)
    {
        // Reading materials gives the renderer its own material instances, so the shader swap and
        // tint do not touch shared assets.
        MeshRenderer[] rends = t.GetComponentsInChildren<MeshRenderer>();
        if (rends != null)
        {
            foreach (var rend in rends)
            {
                Material[] mats = rend.materials;
                string shader = alpha ? "Mobile/Diffuse Alpha" : "Mobile/Diffuse";
                foreach (var mat in mats)
                {
                    mat.shader = Shader.Find(shader);
                    if (alpha)
                    {
                        mat.color = color;
                    }
                }
            }
        }
    }
    void Update()
    {
        Vector3 rayPoint = _player.position + rayOffset;
        Vector3 offsetCamera = rayPoint - _transform.position;
        var distance = Vector3.Distance(_transform.position, rayPoint);
        var targetDistance = distance / 100 * distancePercent;
        // targetPoint = camera + (distancePercent/100) * offsetCamera, so distance2 equals
        // targetDistance.
        var targetPoint = _transform.position + targetDistance / distance * offsetCamera;
        var distance2 = Vector3.Distance(_transform.position, targetPoint);
        var rayHit = Physics.RaycastAll(_transform.position, offsetCamera, distance2);
        foreach (var hit in rayHit)
        {
            string tag = hit.collider.gameObject.tag;
            if (tag == "building")
            {
                SetAlpha(hit.transform, true);
                MeshRenderer rend = hit.transform.GetComponent<MeshRenderer>();
                if (rend && !_currentRends.Contains(rend))
                {
                    _currentRends.Add(rend);
                }
            }
        }

        // The loop runs backwards so RemoveAt does not skip entries. Renderers not hit this frame
        // are restored unless they were destroyed.
        for (int i = _lastRends.Count - 1; i >= 0; i--)
        {
            var rend = _lastRends[i];
            if (!_currentRends.Contains(rend))
            {
                if (rend != null)
                {
                    SetAlpha(rend.transform, false);
                }
                _lastRends.RemoveAt(i);
            }
        }
        // This frame's hits become the reference set for the next frame's comparison.
        _lastRends.AddRange(_currentRends);
        _currentRends.Clear();
        BlackHole.Player player = SoulEngine.UnitySingleton<BlackHole.SceneMgr>.Instance.Player;
        if (player == null || BlackHole.PlayerPool.GetPlayers().Count < 1)
        {
            return;
        }
        foreach (BlackHole.BasePlayer rival in BlackHole.PlayerPool.GetPlayers())
        {
            if (rival.Equals(player))
            {
                continue;
            }
            // An arrow is created only once per rival and only while spawning is allowed.
            // SetAsFirstSibling draws it behind the other UI, and it takes the rival's skin color.
            if (!_arrows.ContainsKey(rival) && _respawnArrow)
            {
                var ui = Instantiate(arrowPrefab, SoulEngine.UiRoot.uiRoot.UiCanvas.transform);
                ui.transform.SetAsFirstSibling();
                ui.GetComponentInChildren<UnityEngine.UI.Image>().color = rival.SkinColor;
                _arrows.Add(rival, ui);
            }
            if (_arrows != null && _arrows.Count > 0)
            {
                if (rival.IsDead)
                {
                    _arrows[rival].SetActive(false);
                    continue;
                }
                SetOthersAt(player.transform.position, rival.transform.position, _arrows[rival]);
                var inView = IsInViewport(rival.transform.position);
                // The arrow is hidden whenever the rival is inside the camera view.
                _arrows[rival].SetActive(!inView);
            }
        }
    }

    /// <summary>
    /// Ground-plane direction from the player to the rival is mapped to canvas x/y, with world z
    /// becoming screen y. The signed angle from up is negative for rivals to the right, so offset
    /// (1,0) gives -90. The arrow is pushed out to the larger half-extent plus arrowOffset and
    /// clamped to the canvas half-size. For example, on a 1080x1920 canvas with arrowOffset 0,
    /// direction (1,0) gives x = 960, clamped to 540.
    /// </summary>
    void SetOthersAt(Vector3 playerPos, Vector3 otherPos, GameObject ui)
    {
        Vector3 target = new Vector3(otherPos.x, 0, otherPos.z);
        Vector3 player = new Vector3(playerPos.x, 0, playerPos.z);
        Vector3 offset = target - player;
        offset = new Vector3(offset.x, offset.z, 0);
        float angle = Vector3.Angle(Vector3.up, offset);
        Vector3 cross = Vector3.Cross(Vector3.up, offset);
        angle *= Mathf.Sign(Vector3.Dot(cross, Vector3.forward));
        ui.transform.eulerAngles = new Vector3(0, 0, angle);

        float widthOffset = _canvasRT.sizeDelta.x * 0.5f;
        float heightOffset = _canvasRT.sizeDelta.y * 0.5f;
        offset = offset.normalized * (widthOffset > heightOffset ? widthOffset + arrowOffset : heightOffset + arrowOffset);

        if (offset.x > widthOffset)
            offset.x = widthOffset;
        if (offset.x < -widthOffset)
            offset.x = -widthOffset;

        if (offset.y > heightOffset)
            offset.y = heightOffset;
        if (offset.y < -heightOffset)
            offset.y = -heightOffset;

        ui.GetComponent<RectTransform>().anchoredPosition3D = offset;
    }
    bool IsInViewport(Vector3 worldPos)
    {
        Vector3 viewPortPos = _camera.WorldToViewportPoint(worldPos);
        Vector3 dir = (worldPos - _transform.position).normalized;
        float dot = Vector3.Dot(_transform.forward, dir);

        // The dot check rejects points behind the camera, which can still project to viewport
        // coordinates within 0..1.
        if (dot > 0 && viewPortPos.x >= 0 && viewPortPos.x <= 1 && viewPortPos.y >= 0 && viewPortPos.y <= 1)
            return true;
        else
            return false;
    }
}
