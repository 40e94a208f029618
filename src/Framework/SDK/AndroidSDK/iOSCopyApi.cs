/*
 * Copies text to the clipboard through a natively linked iOS function; on other platforms
 * CopyToClipboard does nothing.
 */
using UnityEngine;  
using System.Runtime.InteropServices;  
  
public class iOSCopyApi : MonoBehaviour {  
  
   [DllImport("__Internal")]  
   private static extern void _copyTextToClipboard( string text );  
  
   public static void CopyToClipboard(string text)  
   {  
       if(Application.platform==RuntimePlatform.IPhonePlayer){  
           _copyTextToClipboard(text);  
       }  
   }  
}  
