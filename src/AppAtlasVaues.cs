using UnityEngine;

public class AppAtlasVaues
{
	/* RUTA DONDE SE ENCUENTRA LOS ATLAS DE LOS AVATARS BASICOS PARA MOSTRAR EN TODA LA APP*/
	public static readonly string PATH_AVATAR_ATLAS="UI/Elements/Specifics/Avatars";
	/// <summary>
	/// Starts with PATH_AVATAR_ATLAS; keep both paths in step if the folder moves.
	/// </summary>
	public static readonly string PATH_AVATAR_ATLAS_BASIC="UI/Elements/Specifics/Avatars/AvatarsBasics";
	public static readonly string NAME_AVATAR_ATLAS_BRONZE="AvatarBronze";
	public static readonly string NAME_AVATAR_ATLAS_SILVER="AvatarSilver";
	public static readonly string NAME_AVATAR_ATLAS_GOLD="AvatarGold";

}
