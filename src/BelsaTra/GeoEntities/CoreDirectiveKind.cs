namespace BelsaTra.GeoEntities
{
	/// <summary>
	/// Директива-перемычка
	/// </summary>
	public enum CoreDirectiveKind
	{
		/// <summary>
		/// 7 ТВ-МВлг
		/// </summary>
		SeventhTvMVlg,
		/// <summary>
		/// 8 Поли-ТВ
		/// </summary>
		EighthPolyTv,
		/// <summary>
		/// 9 ТУ-ГО-Пл
		/// </summary>
		NinthTugoPl,
		/// <summary>
		/// 10 Пл-М-Плвлг
		/// </summary>
		TenthPlMPlVlg,
		/// <summary>
		/// 11 ТЕК-Пл
		/// </summary>
		EleventhTekPl,
		/// <summary>
		/// 12 ТЕК-Нас-Вод
		/// </summary>
		TwelfthTekNasVod
	}
}
