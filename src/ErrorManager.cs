/*
 * Turns an error type into a pair of popup title and description keys held in shared static state.
 * Callers set ErrorType first, then read KeyTitleError and KeyDescriptionError; until the first
 * set both return null, and each later set overwrites the pair for the whole app.
 */
using UnityEngine;

public class ErrorManager
{
	
	/// <summary>
	/// Each value has its own branch in the ErrorType setter; a value added here without a branch
	/// leaves the keys from the previous error in place.
	/// </summary>
	public enum ERROR_TYPE{LOGIN,EMPTY_FIELD,REPEAT_PASSWORD,AVATAR,OTHER,REGISTER,STADISTIC,UPDATE_USER,RESET_PASSWORD,TEAM_REPEAT,NO_TEAM};	
	/// <summary>
	/// The title and description constants come in pairs, one pair per ERROR_TYPE value, and are
	/// what the two key properties hand back.
	/// </summary>
	public static readonly string KEY_TITLE_LOGIN		="popuperror_title_login";
	public static readonly string KEY_DESCRIPTION_LOGIN	="popuperror_description_login";
	public static readonly string KEY_TITLE_EMPTY_FIELD="popuperror_title_empty_field";
	public static readonly string KEY_DESCRIPTION_EMPTY_FIELD="popuperror_description_empty_field";
	public static readonly string KEY_TITLE_REPEAT_PASSWORD="popuperror_title_repeat_password";
	public static readonly string KEY_DESCRIPTION_REPEAT_PASSWORD="popuperror_description_repeat_password";
	public static readonly string KEY_TITLE_AVATAR="popuperror_title_avatar";
	public static readonly string KEY_DESCRIPTION_AVATAR="popuperror_description_avatar";
	public static readonly string KEY_TITLE_OTHER="popuperror_title_other";
	public static readonly string KEY_DESCRIPTION_OTHER="popuperror_description_other";
	public static readonly string KEY_TITLE_REGISTER="popuperror_title_register";
	public static readonly string KEY_DESCRIPTION_REGISTER="popuperror_description_register";
	public static readonly string KEY_TITLE_STADISTIC="popuperror_title_stadistic";
	public static readonly string KEY_DESCRIPTION_STADISTIC="popuperror_description_stadistic";
	public static readonly string KEY_TITLE_UPDATE_USER="popuperror_title_update_user";
	public static readonly string KEY_DESCRIPTION_UPDATE_USER="popuperror_description_update_user";
	public static readonly string KEY_TITLE_RESET_PASSWORD="popuperror_title_reset_password";
	public static readonly string KEY_DESCRIPTION_RESET_PASSWORD="popuperror_description_reset_password";
	public static readonly string KEY_TITLE_TEAM_REPEAT="popuperror_title_team_repeat";
	public static readonly string KEY_DESCRIPTION_TEAM_REPEAT="popuperror_description_team_repeat";
	public static readonly string KEY_TITLE_NO_TEAM="popuperror_title_no_team";
	public static readonly string KEY_DESCRIPTION_NO_TEAM="popuperror_description_no_team";
	
	/// <summary>
	/// Written only by the ErrorType setter, always together, so the title and description belong
	/// to the same error.
	/// </summary>
	private static string keyTitleError;
	private static string keyDescriptionError;
	
	public static string KeyTitleError{
		get{return keyTitleError;}
	}
	
	public static string KeyDescriptionError{
		get{return keyDescriptionError;}
	}
	
	/// <summary>
	/// Stored but never read back here, since ErrorType has no getter.
	/// </summary>
	private static ERROR_TYPE typeError;	
	public static ERROR_TYPE ErrorType{
		// The branches are exclusive and cover all eleven enum values; a number cast to ERROR_TYPE
		// outside them matches none and changes nothing.
		set{
			typeError=value;
			
			//publica el mensaje
			if(typeError==ERROR_TYPE.AVATAR){
				// For example, setting ErrorType to AVATAR makes KeyTitleError return
				// popuperror_title_avatar and KeyDescriptionError return
				// popuperror_description_avatar.
				keyTitleError=KEY_TITLE_AVATAR;
				keyDescriptionError=KEY_DESCRIPTION_AVATAR;
			}else if(typeError==ERROR_TYPE.EMPTY_FIELD){
				keyTitleError=KEY_TITLE_EMPTY_FIELD;
				keyDescriptionError=KEY_DESCRIPTION_EMPTY_FIELD;			
			}else if(typeError==ERROR_TYPE.LOGIN){
				// Setting LOGIN twice in a row yields the same keys, so repeated sets are
				// harmless.
				keyTitleError=KEY_TITLE_LOGIN;
				keyDescriptionError=KEY_DESCRIPTION_LOGIN;			
			}else if(typeError==ERROR_TYPE.OTHER){
				keyTitleError=KEY_TITLE_OTHER;
				keyDescriptionError=KEY_DESCRIPTION_OTHER;
			}else if(typeError==ERROR_TYPE.REPEAT_PASSWORD){
				keyTitleError=KEY_TITLE_REPEAT_PASSWORD;
				keyDescriptionError=KEY_DESCRIPTION_REPEAT_PASSWORD;
			} else if(typeError==ERROR_TYPE.REGISTER){
				keyTitleError=KEY_TITLE_REGISTER;
				keyDescriptionError=KEY_DESCRIPTION_REGISTER;
			}else if(typeError==ERROR_TYPE.STADISTIC){
				keyTitleError=KEY_TITLE_STADISTIC;
				keyDescriptionError=KEY_DESCRIPTION_STADISTIC;
			}else if(typeError==ERROR_TYPE.UPDATE_USER){
				keyTitleError=KEY_TITLE_UPDATE_USER;
				keyDescriptionError=KEY_DESCRIPTION_UPDATE_USER;
			}else if(typeError==ERROR_TYPE.RESET_PASSWORD){
				keyTitleError=KEY_TITLE_RESET_PASSWORD;
				keyDescriptionError=KEY_DESCRIPTION_RESET_PASSWORD;
			}else if(typeError==ERROR_TYPE.TEAM_REPEAT){
				keyTitleError=KEY_TITLE_TEAM_REPEAT;
				keyDescriptionError=KEY_DESCRIPTION_TEAM_REPEAT;
			}else if(typeError==ERROR_TYPE.NO_TEAM){
				keyTitleError=KEY_TITLE_NO_TEAM;
				keyDescriptionError=KEY_DESCRIPTION_NO_TEAM;
			}
		}
	}
	
}
