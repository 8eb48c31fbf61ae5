/*
 * Holds analysis settings as public fields in one plain struct, with no logic of its own.
 */
namespace IXTELIX
{

internal struct TM4TDSAInfo
{
public int type;
public float efreq;
public float eamp;
public int mID;
public int eaID;
public int taID;
public int isUpsampling;
public int scount;
}

}
