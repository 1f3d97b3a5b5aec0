/*
 * Prepares a scene's buildings at startup and offers editor context-menu tools for the same setup.
 * Awake registers with SceneMgr, removes area blocks spawned earlier, and collects the spawn
 * markers and the building and SphereBoundary nodes. Next, each child that has a BoxCollider and a
 * name starting with 1 to 6 or 8 gets a BaseBuilding, a kinematic Rigidbody, the building layer
 * and its tag. All child transforms then go to BuildingPool, and a timer starts calling
 * BuildingPool.CheckUnlock. GetCreatePosition hands out the collected spawn markers one at a time.
 */
using SoulEngine;
using System.Collections.Generic;
using UnityEngine;

public class SceneTools : MonoBehaviour
{
    public string TagName = "building";

    public Transform Building;
    public Transform SphereBoundary;

    public List<Transform> BuildingAreaList = new List<Transform>();

	//玩家创建位置
	public Transform CreatePlayerPosition;
	/// <summary>
	/// Spawn markers still free; only LoadBuildings refills this list.
	/// </summary>
	private List<Transform> _createPositions = new List<Transform>();
    /// <summary>
    /// Buildings set up by SetBuildingAttribute, and the set that OffShadowCast walks.
    /// </summary>
    private List<Transform> _buildBuffer = new List<Transform>();

    private void Awake()
    {
        UnitySingleton<BlackHole.SceneMgr>.Instance.SceneTools = this;
        // Runs before LoadBuildings because LoadBuildings clears BuildingAreaList without
        // destroying the blocks it lists.
        ClearBuildings();
        LoadBuildings();
        SetBuildingAttribute();
        Transform[] child = gameObject.GetComponentsInChildren<Transform>();
        BlackHole.BuildingPool.InitPool(child);
        UnityExtend.StartTimer(gameObject, 120, 10, BlackHole.BuildingPool.CheckUnlock);
    }

	[ContextMenu("Load Buildings")]
	public void LoadBuildings()
    {
		_createPositions.Clear();
		BuildingAreaList.Clear();
		// GetChildByName must find this node, and its direct children are the spawn markers.
		CreatePlayerPosition = transform.GetChildByName("CreatePlayerPosition");
		for (int i = 0; i < CreatePlayerPosition.childCount; i++)
		{
			_createPositions.Add(CreatePlayerPosition.GetChild(i));
		}

        Building = transform.Find("building");
        SphereBoundary = transform.Find("SphereBoundary");

        if (Building == null)
        {
            return;
        }
    }

	public Transform GetCreatePosition(Vector3 position)
    {
        // Moving the parent carries all its markers with it, so the picked marker ends up placed
        // relative to the given point.
        CreatePlayerPosition.position = position;
		int index = Random.Range(0, _createPositions.Count);
		Transform pos = _createPositions[index];
		// Removal keeps two holes from sharing a marker; once the list is empty, Random.Range
		// returns 0 and the indexer throws.
		_createPositions.Remove(pos);

		// Shifts the marker by up to one unit on x and z, and the caller reads the position from
		// this moved marker.
		pos.position += new Vector3(Random.Range(-1f,1f),0, Random.Range(-1f,1f));

		return pos;
    }

    //清除建筑物
    [ContextMenu("Clear Buildings")]
    public void ClearBuildings()
    {
        foreach(var block in BuildingAreaList)
        {
            // DestroyImmediate, unlike Destroy, also works when this is run from the editor
            // context menu.
            DestroyImmediate(block.gameObject);
        }
        BuildingAreaList.Clear();
    }

    //删除所有建筑上的刚体
    [ContextMenu("Clear All Rigidbody")]
    public void ClearAllRigidbody()
    {
        // Strips Rigidbody and BaseBuilding from every child that has a BoxCollider, undoing what
        // SetBuildingAttribute and AddRigidbodyToBuilding add.
        Transform[] child = gameObject.GetComponentsInChildren<Transform>();
        foreach (var t in child)
        {
            if (t.GetComponent<BoxCollider>() != null)
            {
                Rigidbody rigidbody = t.GetComponent<Rigidbody>();
                if (rigidbody != null)
                {
                    DestroyImmediate(rigidbody);
                }

                BlackHole.BaseBuilding bb = t.GetComponent<BlackHole.BaseBuilding>();
                if(bb!=null)
				{
                    DestroyImmediate(bb);
				}
            }
        }
    }

    //为建筑件设置属性（影响刚体质量的各种属性）
    [ContextMenu("Set Building Attribute")]
    public void SetBuildingAttribute()
    {
        Transform[] child = gameObject.GetComponentsInChildren<Transform>();

        foreach (var t in child)
        {
            // The first character of the name picks the building kind; here 1 to 6 and 8 qualify,
            // while SetTagName and AddRigidbodyToBuilding accept only 1 to 6.
            string strKey = t.name.Substring(0, 1);

            if (t.GetComponent<BoxCollider>() == null)
                continue;

            //争对命名 绑定组件
            if (strKey == "1" || strKey == "2" || strKey == "3" || strKey == "4" || strKey == "5" || strKey == "6" || strKey == "8")
            {
                if (t.GetComponent<BlackHole.BaseBuilding>() == null)
                {
                    t.gameObject.AddComponent<BlackHole.BaseBuilding>();
                }
                _buildBuffer.Add(t);
				Rigidbody rigidbody = t.GetComponent<Rigidbody>();
				if (rigidbody == null)
				{
					rigidbody = t.gameObject.AddComponent<Rigidbody>();
				}
				t.gameObject.layer = BlackHole.LayerMgr.Building;
				// Sets the literal tag "building", which equals TagName only while TagName keeps
				// its default.
				t.tag = "building";

                //计算刚体质量
                rigidbody.mass = t.GetComponent<BlackHole.BaseBuilding>().Mass;

                // Kinematic bodies ignore forces and gravity, so buildings stay put until other
                // code turns this off; after that, drag 1 slows them as they move.
                rigidbody.isKinematic = true;
                rigidbody.drag = 1.0f;
            }
        }
    }

    public void OffShadowCast(int level = -1)
    {
        foreach (var t in _buildBuffer)
        {
            if(t==null)
            {
                continue;
            }
            BlackHole.BaseBuilding building = t.GetComponent<BlackHole.BaseBuilding>();

            if(building != null)
			{
                // A level of 0 or below matches every building, 15 or more matches those with High
                // up to 10, and 10 to 14 matches those up to 6; level 12 turns off a High 5
                // building and leaves a High 8 one. Nothing here turns shadows back on.
                if((building.High <=6 && level>= 10)
					|| (building.High <= 10 && level >= 15) || level<=0)
				{
                    if (t.gameObject.GetComponent<MeshRenderer>() != null)
                    {
                        t.gameObject.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    }
                }


			}
        }
    }

    private void LoadBuilding(List<Transform> list,List<string> areaList)
    {
        for(int i = 0; i < list.Count; i ++)
        {
			// Names are drawn without replacement from the caller's list, which shrinks by one per
			// area, so it needs at least as many names as there are areas.
			int index = UnityEngine.Random.Range(0, areaList.Count);
            string areaName = areaList[index];
            areaList.Remove(areaName);

            Transform areaTransform = list[i];
            // The area keeps the untrimmed name, while the prefab path uses the trimmed one.
            areaTransform.name = areaName;
            GameObject go = Resources.Load<GameObject>("Prefabs/Buildings/" + areaName.Trim());
            if (go != null)
            {
                GameObject block = UnityExtend.CreateLocalChild(areaTransform.gameObject, go);
                BuildingAreaList.Add(block.transform);
            }
            else
            {
                Log.Error("prefab is null... Prefabs/Buildings/" + areaName);
            }
        }
    }

    [ContextMenu("Set Tag Name")]
    public void SetTagName()
    {
        Transform[] child = gameObject.GetComponentsInChildren<Transform>();

        foreach (var t in child)
        {
            string strKey = t.name.Substring(0, 1);

            //争对命名 绑定组件
            if (strKey == "1" || strKey == "2" || strKey == "3" || strKey == "4" || strKey == "5" || strKey == "6")
            {
                t.gameObject.tag = TagName;
            }
        }
    }

    //为建筑件设置刚体
    [ContextMenu("Add Rigidbody And BaseBuilding Script To Building")]
    public void AddRigidbodyToBuilding()
    {
        Transform[] child = gameObject.GetComponentsInChildren<Transform>();

        foreach (var t in child)
        {
            string strKey = t.name.Substring(0, 1);

            //争对命名 绑定组件
            if (strKey == "1" || strKey == "2" || strKey == "3" || strKey == "4" || strKey == "5" || strKey == "6")
            {
                // Only collider objects get bodies, and new ones keep Unity's default mass,
                // kinematic flag and drag instead of the values SetBuildingAttribute sets.
                if (t.GetComponent<BoxCollider>() != null)
                {
                    t.gameObject.tag = TagName;

                    Rigidbody rigidbody = t.GetComponent<Rigidbody>();
                    if (rigidbody == null)
                    {
                        t.gameObject.AddComponent<Rigidbody>();
                    }
                    BlackHole.BaseBuilding bb = t.gameObject.GetComponent<BlackHole.BaseBuilding>();
                    if (bb == null)
                    {
                        t.gameObject.AddComponent<BlackHole.BaseBuilding>();
                    }
                }
            }
            
        }

    }

	[ContextMenu("Clear Rigidbody By Tag Name")]
    public void ClearRigidbodyByTagName()
	{
        Transform[] child = gameObject.GetComponentsInChildren<Transform>();

        foreach (var t in child)
        {
            // Matches by tag alone, whether or not the object has a collider.
            if (t.gameObject.tag == TagName)
            {
                Rigidbody rigidbody = t.GetComponent<Rigidbody>();
                if (rigidbody != null)
                {
                    DestroyImmediate(rigidbody);
                }
            }
        }
    }

}
