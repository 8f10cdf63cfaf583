/*
 * Keeps a stack of reusable tumor node objects parented under one pool object. Start fills it with
 * 100 nodes and publishes the static instance that other code reaches. Taking a node pops the last
 * entry, and a fresh node is created first when the stack is empty. Returning a node reparents it,
 * pushes it back and resets its node script.
 */
using UnityEngine;
using System.Collections.Generic;


public class TumorNodePool : MonoBehaviour {
	
	public GameObject m_TumorPoolGO;
	public GameObject m_TumorNodePrefab;
	
	static public TumorNodePool instance = null;
	List<GameObject> m_TumorNodePool = new List<GameObject>();
	int m_TumorCreatedCountTotal = 0;
	
	// Use this for initialization
	void Start () {
		instance = this;
		
		for(int i = 0; i < 100; ++i)
		{
			CreateTumorNode ();
		}
	}
	
	void CreateTumorNode()
	{
		m_TumorCreatedCountTotal++;
		GameObject node = NGUITools.AddChild(m_TumorPoolGO, m_TumorNodePrefab);
		node.name = "Tumor Node " + m_TumorCreatedCountTotal;
		m_TumorNodePool.Add(node);
	}

	public GameObject GetTumorFromPool()
	{
		if(m_TumorNodePool.Count == 0)
		{
			CreateTumorNode ();
		}
		
		GameObject tumorToReturn = m_TumorNodePool[m_TumorNodePool.Count-1];
		m_TumorNodePool.RemoveAt(m_TumorNodePool.Count-1);
		
		return tumorToReturn;
	}
	
	public void ReturnTumorToPool(GameObject tumorNode)
	{
		tumorNode.transform.parent = m_TumorPoolGO.transform;
		m_TumorNodePool.Add(tumorNode);
		tumorNode.GetComponent<TumorNodeScript>().ResetTumorNode();
	}
}
