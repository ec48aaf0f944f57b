/*
 * Checks for a hardware key: KeyCheck initializes the key library, then LockStarKey tries two
 * lookups for each search index and closes the key API on each of its returns. CheckHaspKey
 * reduces the outcome to 0 or -3.
 */
using System.Windows.Forms;

partial class HKey
{
	public HKey()
	{
		
	}
	
	
	public int CheckHaspKey()
	{
		int Result;
		
		if(KeyCheck()<0)
			Result=-3;
		else
			Result=0;
		
		return Result;
	}
	
	public int KeyCheck()
	{
       int StarRes = -1;
       int StarKeyRes = LockStarInitialize();
       // Unless both the counter and the initialization result are non-negative, -1 is returned
       // and LockStarKey is not called.
       if ((0 <= Module1.PidCounter) && (0 <= StarKeyRes))
       {
           StarRes = LockStarKey();
           return StarRes;
       }
       return StarRes;
	}
	
	
	public int LockStarKey()
	{
		
		int nNameSearchRes;
		int nSearchBegin = 0;        
        
		if (0 <= Module1.PidCounter)
        {
            do
            {
                nNameSearchRes = LockStarKey1(nSearchBegin);
                if (nNameSearchRes == 1)
                {
                    Module1.SKAPIClose();
                    return 0;
                }
                nNameSearchRes = LockStarKey2(nSearchBegin);
                if (nNameSearchRes == 1)
                {
                    Module1.SKAPIClose();
                    return 0;
                }
                ++nSearchBegin;
            } 
            while (nSearchBegin <= Module1.PidCounter);
        }
        
		Module1.SKAPIClose();
       
		return -1;
	}
}
