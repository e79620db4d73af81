/*
 * Holds a module name and four public integers; its Start and Update are empty, so it only carries
 * this data.
 */
using UnityEngine;

public class TerrainController : MonoBehaviour
{
	public string modul;
	public int eingang;
	public int ausgang;
	public int eingangSchnittstelle;
	public int ausgangSchnittstelle;

	
	void Start()
	{
	} // -------------------------------------------------------------
	
	void Update()
	{
	} // -------------------------------------------------------------
} // -------------------------------------------------------------
