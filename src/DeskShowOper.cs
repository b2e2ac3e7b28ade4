/*
 * Drives one player's view of the table: ShowSeat turns the table by the local site id and swaps
 * one seat marker, ShowOper keeps a single turn bar lit and plays its animation, and ShowLeftPai
 * shows a count of 1 to 99 through texture offsets. Start and Init hide the alternate markers, the
 * bars and the counter, and Self holds the first instance to run Start.
 */
using UnityEngine;

public class DeskShowOper : MonoBehaviour
{
	/// <summary>
	/// Entries i and i+4 are two variants of seat i.
	/// </summary>
	public Transform[] transSeat = new Transform[8];
	public Transform[] colorBar = new Transform[4];
	public Renderer[] num_rect = new Renderer[2];

	/// <summary>
	/// Index of the lit bar; 4 or more means none is lit, so ShowOper has nothing to hide.
	/// </summary>
	byte lastOperIndex = 5;

	float[] offset = new float[]{0.588f,0f,0.063f,0.129f,0.193f,0.26f,0.326f,0.391f,0.455f,0.522f};

	private static DeskShowOper self = null;
	public static DeskShowOper Self
	{
		get 
		{
			return self;
		}
	}

	// Use this for initialization
	void Start () 
	{
		if (self == null) self = this;

		for(int i=0;i<4;i++)
		{
			transSeat[4+i].gameObject.SetActiveRecursively(false);
		}

		for(int i=0;i<4;i++)
		{
			colorBar[i].gameObject.SetActive(false);
		}

		num_rect[0].enabled = false;
		num_rect[1].enabled = false;
	}

	public void Init()
	{
		lastOperIndex = 5;
		for(int i=0;i<4;i++)
		{
			colorBar[i].gameObject.SetActive(false);
		}
		
		for(int i=0;i<4;i++)
		{
			transSeat[i].gameObject.SetActive(true);
			transSeat[4+i].gameObject.SetActive(false);
		}

		num_rect[0].enabled = false;
		num_rect[1].enabled = false;
		
	}


	public void ShowSeat(byte zhuangindex)
	{
		byte mySiteid = Desk.Players[0].Siteid;
		switch(mySiteid)
		{
		case 1:
			transform.rotation = Quaternion.Euler(270f,270f,0f);
			break;
		case 2:
			transform.rotation = Quaternion.Euler(270f,0f,0f);
			break;
		case 3:
			transform.rotation = Quaternion.Euler(270f,90f,0f);
			break;
		default:
			transform.rotation = Quaternion.Euler(270f,180f,0f);
			break;
		}

		// Example: site 2 and zhuangindex 3 give 1, hiding transSeat[1] and showing transSeat[5];
		// the swap stays until Init.
		int index = (mySiteid + zhuangindex) % 4;

		transSeat[index].gameObject.SetActive(false);
		transSeat[index+4].gameObject.SetActive(true);
	}

	public void ShowOper(byte playerIndex)
	{
		if(playerIndex != lastOperIndex)
		{
			if(lastOperIndex < 4)
			{
				colorBar[lastOperIndex].gameObject.SetActive(false);
			}
			colorBar[playerIndex].gameObject.SetActive(true);
			colorBar[playerIndex].animation.Play();
			lastOperIndex = playerIndex;
		}
	}

	public void ShowLeftPai(int num)
	{
		if(num < 1 || num > 99)
		{
			num_rect[0].enabled = false;
			num_rect[1].enabled = false;
			return;
		}

		if(num_rect[0].enabled == false)
		{
			num_rect[0].enabled = true;
			num_rect[1].enabled = true;
		}

		// Tens and units index offset by digit value, so 37 uses offsets 0.129 and 0.391.
		int n2 = num%10;
		int n1 = num/10;

		num_rect[0].material.mainTextureOffset = new Vector2(offset[n1],0f);
		num_rect[1].material.mainTextureOffset = new Vector2(offset[n2],0f);
	}

}
