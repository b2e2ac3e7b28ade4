/// <summary>
/// Holds a flat set of public string fields with no methods or logic, grouped by name prefix (Hu_,
/// Liang_, Sf_, Tp_, btn_, gametip_). Every field starts as null and keeps whatever value is
/// assigned to it.
/// </summary>
public class CNString
{
	/// <summary>
	/// The Hu_ fields, from here to Hu_QiangGang, form the largest group; the two Liang_ fields sit
	/// in the middle of it.
	/// </summary>
	public string Hu_FengYiSe;

	public string Hu_JiangYiSe;

	public string Hu_QingYiSe;

	public string Hu_PengPengHu;

	public string Hu_QuanQiuRen;

	public string Hu_HaiDiLao;

	public string Hu_GangKai;

	public string Liang_xuanze;

	public string Liang_dachu;

	public string Hu_PiHu;

	public string Hu_QiDui;

	public string Hu_XiaoSanYuan;

	public string Hu_DaSanYuan;

	public string Hu_Long;

	public string Hu_Shuang;

	public string Hu_SanYuan;

	public string Hu_KaWuXing;

	public string Hu_SiGuiYi;

	public string Hu_Ming;

	public string Hu_An;

	public string Hu_ShouZhuaYi;

	public string Hu_GangShangPao;

	public string Hu_LiangDao;

	public string Hu_QiangGang;

	/// <summary>
	/// The Sf_ fields run from here to Sf_bei.
	/// </summary>
	public string Sf_kaikou;

	public string Sf_zfgang;

	public string Sf_lzgang;

	public string Sf_gangqian;

	public string Sf_mgang;

	public string Sf_agang;

	public string Sf_zimo;

	public string Sf_yipaoduoxiang;

	public string Sf_piao;

	public string Sf_fangcong;

	public string Sf_zhuang;

	public string Sf_yinhu;

	public string Sf_heji;

	public string Sf_fan;

	public string Sf_chumen;

	public string Sf_dijin;

	public string Sf_cfbl;

	public string Sf_sfjs;

	public string Sf_djjb;

	public string Sf_bei;

	/// <summary>
	/// The Tp_, btn_ and gametip_ fields close the class.
	/// </summary>
	public string Tp_paidui;

	public string Tp_likai;

	public string Tp_wait;

	public string btn_Start;

	public string btn_ChangeDesk;

	public string btn_QuitDesk;

	public string gametip_exitDesk;
}
