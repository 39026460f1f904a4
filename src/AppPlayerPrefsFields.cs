using UnityEngine;

/* CLASE QUE CONTENDRA LOS CAMPOS DE PLAYERPREF
 * 
 */
public class AppPlayerPrefsFields
{
	//SE USA EN LA CLASE APPUSER VALORES DE GUARDADO Y RECUPERACION DE DATOS DE USUARIO
	public static readonly string KEY_USERNAME="S4BLO_";
	/// <summary>
	/// Values are stored under these exact strings; changing one leaves data already saved under
	/// the old key unreadable.
	/// </summary>
	public static readonly string KEY_PASSWORD="CMOa790";
	/// <summary>
	/// The session token of the last login, with which AutoLogin logs in again; the password is not
	/// kept on the device.
	/// </summary>
	public static readonly string KEY_SESSION_TOKEN="session";
	public static readonly string KEY_LOGIN_SUCCESS="10Na901M11"; //INDICA SI EL USUARIO HA REALIZADO SU PRIMER LOGIN LUEGO DEL REGISTRO
	
	//SE USA EN ROOT APP VALORES DE VALORE GLOBALES
	public static readonly string KEY_FIRST_INSTALL="intall"; //INDICA SI ES LA PRIMERA VEZ QUE SE INSTALA LA APLICACION
}
