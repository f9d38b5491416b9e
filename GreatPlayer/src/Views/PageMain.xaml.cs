/*
 * Code-behind for the main page, which keeps playlists, their movie, image and music items, and
 * keyword lists in observable collections that the constructor binds to the list controls. The
 * constructor loads or creates a theme file, fills the theme combo, shows the playlists whose
 * theme key is in ターゲットDB, and then applies the stored wallpaper. Playlists are added, cut, copied
 * and pasted at the top of プレイリスツリスト, and each of these changes is saved through プレイリスツの全保存. Paths
 * of files and folders become items linked to a playlist by its S_RegisterDateTime, and those
 * items are saved with フォトズの全保存. Eight pairs of cancellation source and task fields share one stop
 * pattern: cancel, await with errors swallowed, then clear both fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using GreatPlayer.Models;
using LibVLCSharp.Shared;
using System.Windows.Forms;
using System.Windows.Documents;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Input.StylusPlugIns;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Windows.Interop;
using MessageBox = System.Windows.MessageBox;
using ProgressBar = System.Windows.Controls.ProgressBar;
using Orientation = System.Windows.Controls.Orientation;
using System.Diagnostics.Eventing.Reader;
using Separator = System.Windows.Controls.Separator;
using Clipboard = System.Windows.Clipboard;
using Application = System.Windows.Application;

namespace GreatPlayer.Views
{
	public partial class PageMain : System.Windows.Controls.Page
	{
		// システム全体で必要なグローバル変数
		private const string APP_NAME = "GreatPlayer PRO 2.5.0";
		private int oldDG1SelectedIndex = -1;
		private int TestPlaylistsOld = -1;
		private int rowIndex = -1;
		/// <summary>
		/// Holds the row used for playlist copy, cut and paste. A copy replaces it with a clone,
		/// and each paste clones it again, so one copy can be pasted many times.
		/// </summary>
		private プレイリスツテーブル CopyAreaPlaylist = new プレイリスツテーブル();
		/// <summary>
		/// True only from a cut until the next copy or paste. While it is true, paste re-keys the
		/// existing photos instead of duplicating them.
		/// </summary>
		private bool 切り取ったプレイリスト = false;
		/// <summary>
		/// Theme key. It starts at 0, is set from the selected theme's ITargetDB, and is stamped as
		/// I_TargetDB on playlists that are added or pasted.
		/// </summary>
		private int ターゲットDB = 0;
		/// <summary>
		/// The constructor sets this flag around its own combo update, so Cmbテーマ_SelectionChanged
		/// returns at once instead of loading the playlists a second time.
		/// </summary>
		private bool flgDispCmb = false;
		private bool flg_ESC = false;
		private bool スクロールエスケープ = false;
		private bool DG1_右クリック = false;
		private bool flgUseITunes = true;
		private readonly string FFMpeg = "DLL\\ffmpeg.exe";
		/// <summary>
		/// Bound to TestPlaylists in the constructor. New and pasted playlists are inserted at
		/// index 0.
		/// </summary>
		private readonly ObservableCollection<プレイリスツテーブル> プレイリスツリスト = new ObservableCollection<プレイリスツテーブル>();
		private readonly ObservableCollection<プレイリスツテーブル> キーワードリスト = new ObservableCollection<プレイリスツテーブル>();
		private readonly ObservableCollection<フォトズテーブル> copyPhotos = new ObservableCollection<フォトズテーブル>();
		/// <summary>
		/// Bound to TestListView. It is cleared before a playlist is added, deleted or pasted, and
		/// it receives the items built from pasted paths.
		/// </summary>
		private ObservableCollection<フォトズテーブル> 表示要素 = new ObservableCollection<フォトズテーブル>();
		private readonly ObservableCollection<プレイリスツテーブル> 仮想プレイリスツリスト = new ObservableCollection<プレイリスツテーブル>();
		private readonly ObservableCollection<フォトズテーブル> 仮想表示要素 = new ObservableCollection<フォトズテーブル>();
		/// <summary>
		/// Receives each item that 貼り付け adds to 表示要素.
		/// </summary>
		private readonly ObservableCollection<フォトズテーブル> all表示要素 = new ObservableCollection<フォトズテーブル>();
		private readonly ObservableCollection<一行の要素> スライス要素 = new ObservableCollection<一行の要素>(); // アクティブはここが有効
		/// <summary>
		/// Readonly, but assigned once in the constructor, which also creates this folder.
		/// </summary>
		private readonly string 出力場所 = "";
		/// <summary>
		/// Set to 0 when a new or pasted playlist is inserted and selected, and set back to -1
		/// after a delete.
		/// </summary>
		public int 選択インデックス = -1; // プレイリストの選択インデックス
		public int 選択インデックスK = -1; // キーワードリストの選択インデックス
		private int フォトズ選択インデックス = -1;
		public int キーワード選択インデックス = -1; // キーワードリストの選択インデックス
		private int TabMainOld = 0;

		bool ムービースライス表示完了 = false; // true の場合、OneLine 構造体リストをスライドさせる

		private string 選択されたフルパス = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); // 選択されたファイルのフルパス
		private int 番号;

		private bool チェンジフラグTestPlaylists = false; // カーソルの点滅を行うフラグ
		private bool チェンジフラグKeyWordLists = false; // カーソルの点滅を行うフラグ
		private bool チェンジフラグTabMain = false; // カーソルの点滅を行うフラグ
		/// <summary>
		/// Full path under the roaming application data folder. The constructor sets it before
		/// テーマの設定 reads it.
		/// </summary>
		private string ThemeFileName = ""; // テーマファイル
		private bool ハートが付いたフォトズの表示をクリックした;

		#region プロパティ
		// プロパティ
		private System.Threading.CancellationTokenSource トークンソースP;
		private System.Threading.CancellationToken トークンP;
		/// <summary>
		/// Each task field is cleared together with its token source by the stop methods below; a
		/// null task means nothing is running for that pair.
		/// </summary>
		private System.Threading.Tasks.Task タスクP;

		#endregion

		#region キーワードリスト用プロパティ
		// キーワードリスト用プロパティ
		private System.Threading.CancellationTokenSource トークンソースK;
		private System.Threading.CancellationToken トークンK;
		private System.Threading.Tasks.Task タスクK;

		#endregion

		#region スライスビュー用プロパティ
		// スライスビュー用プロパティ
		private System.Threading.CancellationTokenSource トークンソースC;
		private System.Threading.CancellationToken トークンC;
		private System.Threading.Tasks.Task タスクC;

		#endregion

		#region ランダム3用プロパティ
		// ランダム3用プロパティ
		private System.Threading.CancellationTokenSource トークンソースR;
		private System.Threading.CancellationToken トークンR;
		private System.Threading.Tasks.Task タスクR;

		#endregion

		#region 履歴用プロパティ
		// 履歴用プロパティ
		private System.Threading.CancellationTokenSource トークンソースH;
		private System.Threading.CancellationToken トークンH;
		private System.Threading.Tasks.Task タスクH;

		#endregion

		#region 枠内検索用プロパティ
		// 枠内検索用プロパティ
		private System.Threading.CancellationTokenSource トークンソースE;
		private System.Threading.CancellationToken トークンE;
		private System.Threading.Tasks.Task タスクE;

		#endregion

		#region プレイリスツタブ内検索用プロパティ
		// プレイリスツタブ内検索用プロパティ
		private System.Threading.CancellationTokenSource トークンソースSA;
		private System.Threading.CancellationToken トークンSA;
		private System.Threading.Tasks.Task タスクSA;

		#endregion

		#region キーワードリスツタブ内検索用プロパティ
		// キーワードリスツタブ内検索用プロパティ
		private System.Threading.CancellationTokenSource トークンソースSK;
		private System.Threading.CancellationToken トークンSK;
		private System.Threading.Tasks.Task タスクSK;

		#endregion

		private iTunesLib.iTunesApp iTunes; // iTuensへの参照

		// メソッド
		public void 現在のプレイリストの再描画()
		{
			// Setting the same index again raises no SelectionChanged. Clearing the selection and
			// then restoring it makes TestPlaylists raise the event again so the selected playlist
			// reloads. With no selection, both steps set -1 and nothing changes.
			int 選択中のインデックス = TestPlaylists.SelectedIndex;
			TestPlaylists.SelectedIndex = -1;
			TestPlaylists.SelectedIndex = 選択中のインデックス;
		}

		// テーマを読み込む
		private List<PlaylistTheme> テーマファイルの読み込み(string FileName)
		{
			List<PlaylistTheme> tempPlaylistTheme = new List<PlaylistTheme>();

			string[] ss = File.ReadAllLines(FileName);
			// An empty file gives an empty list, so the combo ends up empty and テーマの設定 rewrites
			// the file empty.
			if (ss.Length == 0) { return new List<PlaylistTheme>(); }

			tempPlaylistTheme.Add(new PlaylistTheme { ITargetDB = 0, STheme = ss[0] });
			for (int i = 0; i < ss.Length - 1; i++)
			{
				tempPlaylistTheme.Add(new PlaylistTheme { ITargetDB = 50 + i, STheme = ss[i + 1] });
			}
			return tempPlaylistTheme;
		}
		private void テーマの設定()
		{
			// With no file, the defaults from SetDefaultPlaylistTheme fill the combo and are
			// written out. Otherwise the file is read, shown, and rewritten line for line from the
			// STheme values.
			if (!File.Exists(ThemeFileName))
			{
				// テーマファイルが存在しない場合
				List<string> sw = new List<string>();
				// テーマファイルを作成する
				PlaylistTheme playlistTheme1;
				playlistTheme1 = new PlaylistTheme();
				playlistTheme1.SetDefaultPlaylistTheme();

				cmbテーマ.Items.Clear();
				foreach (PlaylistTheme p in playlistTheme1.LstPlaylistTheme)
				{
					cmbテーマ.Items.Add(p);
					sw.Add(p.STheme);
				}

				File.WriteAllLines(ThemeFileName, sw);
			}
			else
			{
				List<PlaylistTheme> pl;
				// テーマファイルが存在する場合
				// テーマファイルを読み込んで、スタックする。

				List<string> sw = new List<string>();
				pl = テーマファイルの読み込み(ThemeFileName);

				cmbテーマ.Items.Clear();
				foreach (PlaylistTheme p in pl)
				{
					cmbテーマ.Items.Add(p);
					sw.Add(p.STheme);
				}
				File.WriteAllLines(ThemeFileName, sw);
			}
		}

		/// <summary>
		/// Order matters here: InitializeComponent creates the controls that テーマの設定 fills, and the
		/// combo must be filled before its SelectedIndex is set to ターゲットDB.
		/// </summary>
		public PageMain()
		{// Init オブジェクト
			// 初期化

			InitializeComponent();
			ThemeFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GreatPlayer\\ThemeFile.txt";
			テーマの設定();
			出力場所 = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GreatPlayer_mp3\\変換後のmp3";
			// CreateDirectory does nothing when the folder already exists, so this runs at every
			// start without error.
			Directory.CreateDirectory(出力場所);
			// プレイリスツの時のコンポーネント
			MainMenu.Children.Add(プレイリスツの時のメニュー());

			// Setting SelectedIndex raises Cmbテーマ_SelectionChanged. The flag makes that handler
			// return, so the playlists are loaded only once, through the explicit call below.
			flgDispCmb = true;
			cmbテーマ.SelectedIndex = ターゲットDB;
			全プレイリスト表示(ターゲットDB);
			flgDispCmb = false;

			// Without a running Application the constructor stops here, leaving the wallpaper
			// unset and the collections unbound.
			if (Application.Current == null)
			{
				return;
			}

			// The wallpaper number is kept in the application-wide Properties dictionary under
			// 今の壁紙, then unboxed as int for the switch.
			Application.Current.Properties["今の壁紙"] = new DB操作().GetDB各項目().Background;
			// Values 0 to 13 each pick one wallpaper; any other value falls back to the same
			// wallpaper as 0.
			switch ((int)Application.Current.Properties["今の壁紙"])
			{
				case 0:
					壁紙を花柄にする(null, null);
					break;
				case 1:
					壁紙を金箔にする(null, null);
					break;
				case 2:
					壁紙を真珠にする(null, null);
					break;

				case 3:
					壁紙を黒にする(null, null);
					break;
				case 4:
					壁紙を灰色にする(null, null);
					break;
				case 5:
					壁紙を青色にする(null, null);
					break;
				case 6:
					壁紙を水色にする(null, null);
					break;
				case 7:
					壁紙を黄緑色にする(null, null);
					break;

				case 8:
					壁紙を緑色にする(null, null);
					break;
				case 9:
					壁紙を赤色にする(null, null);
					break;
				case 10:
					壁紙をオレンジ色にする(null, null);
					break;
				case 11:
					壁紙をピンク色にする(null, null);
					break;

				case 12:
					壁紙を黄色にする(null, null);
					break;
				case 13:
					壁紙を白色にする(null, null);
					break;

				default:
					壁紙を花柄にする(null, null);
					break;
			}

			キーワードリストの新新表示();

			// Each binding uses the current collection instance. 表示要素 is not readonly, so giving
			// it a new collection elsewhere would leave TestListView showing the old one.
			TestPlaylists.DataContext = プレイリスツリスト;
			TestListView.DataContext = 表示要素;
			KeyWordLists.DataContext = キーワードリスト;
			KeyWordLists.AllowDrop = false;
			DG1.DataContext = スライス要素;

			Txbプレイリストサーチャー.Focus();
		}

		private void 設定フォルダを開く(object sender, RoutedEventArgs e)
		{
			// Starts a process on the settings folder that holds ThemeFile.txt.
			Process.Start(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GreatPlayer");
		}

		private void プレイリストの削除(object sender, RoutedEventArgs e)
		{
			// 削除
			if (TestPlaylists.SelectedIndex == -1)
				return;
			// 選択インデックスのプレイリスト表示を一旦削除する。

			int idx = TestPlaylists.SelectedIndex;
			// The shown items belong to the playlist being removed, so they are cleared first.
			表示要素.Clear();
			プレイリスツリスト.RemoveAt(idx);
			// Saves the whole list after the removal, then clears the selection index.
			プレイリスツの全保存();
			選択インデックス = -1;
		}

		/// <summary>
		/// Cut copies before deleting; the copy keeps the row, so the removed playlist stays
		/// available for paste.
		/// </summary>
		private void プレイリストの切り取り(object sender, RoutedEventArgs e)
		{
			if (TestPlaylists.SelectedIndex == -1)
				return;
			// Copy resets 切り取ったプレイリスト to false, so the flag can only be set after both copy and
			// delete have run. With no selection, the guard above skips all three steps.
			プレイリストのコピー(sender, e);
			プレイリストの削除(sender, e);
			切り取ったプレイリスト = true;
		}

		private void プレイリストのコピー(object sender, RoutedEventArgs e)
		{
			if (TestPlaylists.SelectedIndex == -1)
				return;
			CopyAreaPlaylist = new プレイリスツテーブル();
			// Keeps a clone of the selected row rather than the row itself.
			CopyAreaPlaylist = (プレイリスツテーブル)プレイリスツリスト[TestPlaylists.SelectedIndex].Clone();
			切り取ったプレイリスト = false;
		}

		/// <summary>
		/// Paste inserts a new row in the current theme. After a cut, the photos registered under
		/// its register date are moved to the current target in the database; after a copy, the
		/// pasted playlist gets a register date of its own and a copy of those photos.
		/// </summary>
		private void プレイリストの貼り付け(object sender, RoutedEventArgs e)
		{
			// 貼り付け
			表示要素.Clear();

			プレイリスツテーブル pc = new プレイリスツテーブル();
			// Each paste clones again, so repeated pastes of one copy give separate rows.
			pc = (プレイリスツテーブル)CopyAreaPlaylist.Clone();
			// The pasted row joins the theme now shown, whichever theme it came from.
			pc.I_TargetDB = ターゲットDB;
			if (切り取ったプレイリスト)
			{
				new DB操作().DB更新Photos(ターゲットDB, pc.S_RegisterDateTime);
				// Clearing the flag makes a second paste of the same row take the copy path, with
				// a new register date.
				切り取ったプレイリスト = false;
			}
			else
			{
				// Photos are looked up by register date, so a copy needs a fresh one. The
				// millisecond part of the format keeps two pastes within one second distinct.
				pc.S_RegisterDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff");
				// The source photos are found by the old date on the clipboard row, then restamped
				// with the new date and the current theme before they are added.
				List<フォトズテーブル> 写し = new フォトズテーブル().プレイリスト名からフォトズの一覧を得る(CopyAreaPlaylist.S_RegisterDateTime).ToList();
				写し.ForEach(x => { x.S_RegisterDateTime = pc.S_RegisterDateTime; x.I_TargetDB = ターゲットDB; });
				new フォトズテーブル().アイテムの追加(写し);
			}
			// New rows go to index 0 and are selected, so the pasted playlist is the one shown.
			プレイリスツリスト.Insert(0, pc);
			TestPlaylists.SelectedIndex = 0;
			選択インデックス = 0;
			プレイリスツの全保存();
			if (プレイリスツリスト.Count > 0)
			{
				TestPlaylists.ScrollIntoView(プレイリスツリスト[0]);
			}
		}

		private void プレイリスト追加()
		{
			// Clearing first makes 表示要素.Count zero, so the new playlist's Number is always 0.
			表示要素.Clear();
			プレイリスツテーブル p = (プレイリスツテーブル)new Playlist
			{
				// The creation time, to the millisecond, serves as P_Name.
				P_Name = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
				Title = "新しいプレイリスト",
				Number = 表示要素.Count
			};
			p.I_TargetDB = ターゲットDB;
			プレイリスツリスト.Insert(0, p);
			TestPlaylists.SelectedIndex = 0;
			選択インデックス = 0;
			プレイリスツの全保存();
			if (プレイリスツリスト.Count > 0)
			{
				TestPlaylists.ScrollIntoView(プレイリスツリスト[0]);
			}
		}

		/// <summary>
		/// Unlike プレイリスト追加, this inserts at the top without changing the selection or 選択インデックス.
		/// </summary>
		private void 名前付きプレイリスト追加(string name)
		{
			表示要素.Clear();
			プレイリスツテーブル p = (プレイリスツテーブル)new Playlist
			{
				P_Name = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
				Title = name,
				Number = 表示要素.Count
			};
			p.I_TargetDB = ターゲットDB;
			プレイリスツリスト.Insert(0, p);
			プレイリスツの全保存();
			if (プレイリスツリスト.Count > 0)
			{
				TestPlaylists.ScrollIntoView(プレイリスツリスト[0]);
			}
		}

		private void Cmbテーマ_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// テーマが変更 する度に、タイトルとタイミングを保存する

			if (flgDispCmb)
			{
				return; // 畫面表示中は、処理しない
			}

			// 選択されていない場合はそのまま終了
			if (cmbテーマ.SelectedIndex == -1)
			{
				return;
			}

			// おそらく、ターゲットDBの値を抜き取る

			int wk = ((PlaylistTheme)cmbテーマ.SelectedItem).ITargetDB;
			ターゲットDB = wk;
			全プレイリスト表示(ターゲットDB);
		}

		#region フォトズ関係

		// ファイルドロップの際に、フォトズに追加する

		private void 貼り付け(int iTargetDB, List<string> files)
		{
			// Builds all new items in this temporary list before touching 表示要素. It then adds them
			// to 表示要素 and all表示要素, saves them, and reports with a message box.
			ObservableCollection<フォトズテーブル> 一時的Photos = new ObservableCollection<フォトズテーブル>();
			Application.Current.Properties["アイコンを描画する"] = true;

			// Title of the new playlist. It stays the default unless a folder is among the paths;
			// with several folders, the last folder's name wins, so paths a.jpg, X and Y give Y.
			string p = "新しいプレイリスト";

			// ディレクトリが混ざっているかどうか
			foreach (string f in files)
			{
				if (Directory.Exists(f))
				{
					p = Path.GetFileName(f);
				}
			}

			// プレイリスツテーブルにインサートする

			タイトルを指定してプレイリスト追加(p);
			// The new playlist is taken from index 0 of プレイリスツリスト, and its register date links
			// every item created below to it.
			DoEvents();
			プレイリスツテーブル target = new プレイリスツテーブル();
			if (プレイリスツリスト.Count > 0)
			{
				target = プレイリスツリスト[0];
				TestPlaylists.ScrollIntoView(target);
			}

			DoEvents();
			// One running order for single files and folder items alike.
			int 順番 = 表示要素.Count;
			foreach (string item in files)
			{
				// Paths that are neither a file nor a folder are skipped, and so are files that
				// none of the three checks accept.
				if (File.Exists(item))
				{
					// フォトズテーブルは高速処理させた方がいい
					if (ファイル判別.Is_Movie(item) || ファイル判別.Is_Image(item))
					{
						DoEvents();
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
						一時的Photos.Add(new フォトズテーブル
						{
							I_TargetDB = iTargetDB,
							I_Heart = 0,
							MyHeart = ハートの絵を返す(0),
							MyColor = Brushes.Black,
							S_Alias = Path.GetFileName(item),
							S_Path = item,
							S_RegisterDateTime = target.S_RegisterDateTime,
							I_Order = 順番++
						});
#pragma warning restore CS0618 // 型またはメンバーが旧型式です
					}
					else if (ファイル判別.Is_Music(item))
					{
						DoEvents();
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
						一時的Photos.Add(new フォトズテーブル
						{
							I_TargetDB = iTargetDB,
							I_Heart = 0,
							MyHeart = ハートの絵を返す(0),
							MyColor = Brushes.Black,
							S_Alias = Path.GetFileName(item),
							S_Path = item,
							S_RegisterDateTime = target.S_RegisterDateTime,
							I_Order = 順番++
						});
#pragma warning restore CS0618 // 型またはメンバーが旧型式です
					}
				}
				else if (Directory.Exists(item))
				{
					// Only the folder's top level is listed. The projection is lazy, so its
					// objects are created as the foreach below walks it once, and those same
					// objects are updated and kept.
					IEnumerable<フォトズテーブル> photosTableContents = Directory.GetFiles(item).Select(f =>
					{
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
						return new フォトズテーブル
						{
							I_TargetDB = iTargetDB,
							I_Heart = 0,
							MyHeart = ハートの絵を返す(0),
							MyColor = Brushes.Black,
							S_Alias = Path.GetFileName(f),
							S_Path = f,
							S_RegisterDateTime = target.S_RegisterDateTime
						};
#pragma warning restore CS0618 // 型またはメンバーが旧型式です
					});

					{
						foreach (var f2 in photosTableContents)
						{
							if (ファイル判別.Is_Movie(f2.S_Path) || ファイル判別.Is_Image(f2.S_Path))
							{
								f2.I_TargetDB = iTargetDB;
								f2.I_Heart = 0;
								f2.MyHeart = ハートの絵を返す(0);
								f2.MyColor = Brushes.Black;
								f2.S_Alias = Path.GetFileName(f2.S_Path);
								f2.I_Order = 順番++;
								DoEvents();
								一時的Photos.Add(f2);
							}
							else if (ファイル判別.Is_Music(f2.S_Path))
							{
								f2.I_TargetDB = iTargetDB;
								f2.I_Heart = 0;
								f2.MyHeart = ハートの絵を返す(0);
								f2.MyColor = Brushes.Black;
								f2.S_Alias = Path.GetFileName(f2.S_Path);
								f2.I_Order = 順番++;
								DoEvents();
								一時的Photos.Add(f2);
							}
						}
					}
				}
			}

			Application.Current.Properties["アイコンを描画する"] = true;
			DoEvents(); // ファイルドロップの直前

			// Each item goes into both collections. An exception for one item is swallowed, so the
			// remaining items are still added.
			for (int i = 0; i < 一時的Photos.Count; i++)
			{
				try
				{
					フォトズテーブル p2 = new フォトズテーブル();
					p2 = 一時的Photos[i];
					DoEvents();
					表示要素.Add(p2);
					DoEvents();
					all表示要素.Add(p2);
					TestListView.ScrollIntoView(p2);
				}
				catch
				{
					// プレイリストのタブが存在せず、Count でエラーが起こるようだ
				}
			}

			// After the loop has scrolled to each new item, this scrolls back to the first one.
			if (表示要素.Count > 0)
			{
				TestListView.ScrollIntoView(表示要素[0]);
			}

			DoEvents();
			// Saves the items. The message box shows even when no path was accepted, which leaves
			// an empty new playlist.
			フォトズの全保存();
			MessageBox.Show("項目をすべて追加しました", APP_NAME, MessageBoxButton.OK, MessageBoxImage.Information);
		}

		// ファイルドロップの際に、フォトズに追加する
		private void ファイルのパスからフォトズの追加(string[] files)
		{
			// Unlike 貼り付け, this adds the Photo conversions to the current 表示要素 without creating a
			// playlist or setting a register date here.
			Application.Current.Properties["アイコンを描画する"] = true;
			foreach (string f2 in files)
			{
				if (Directory.Exists(f2))
				{
					List<Photo> photos = Directory.GetFiles(f2).Select(f => { return new Photo { Title = Path.GetFileName(f), Url = f }; }).ToList();
					// Numbering starts at the current count, and only accepted files take a
					// number. After three items, a folder holding image, rejected file, image
					// gives 3 and 4.
					int i = 表示要素.Count;
					foreach (Photo p in photos)
					{
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
						フォトズテーブル p2 = new フォトズテーブル();
						if (ファイル判別.Is_Movie(p.Url) || ファイル判別.Is_Image(p.Url))
						{
							p.Number = i++;
							p2 = (フォトズテーブル)p;
							DoEvents();
							表示要素.Add(p2);
						}
						else if (ファイル判別.Is_Music(p.Url))
						{
							p.Number = i++;
							p2 = (フォトズテーブル)p;
							DoEvents();
							表示要素.Add(p2);
						}
#pragma warning restore CS0618 // 型またはメンバーが旧型式です
						TestListView.ScrollIntoView(p2);
					}
				}

				if (File.Exists(f2))
				{
					// For a single file, the number is the count at that moment.
					int i = 表示要素.Count;
					フォトズテーブル p = new フォトズテーブル();
					if (ファイル判別.Is_Movie(f2) || ファイル判別.Is_Image(f2))
					{
						p = (フォトズテーブル)new Photo { Title = Path.GetFileName(f2), Url = f2, Number = i++ };
						DoEvents();
						表示要素.Add(p);
					}
					else if (ファイル判別.Is_Music(f2))
					{
						p = (フォトズテーブル)new Photo { Title = Path.GetFileName(f2), Url = f2, Number = i++ };
						DoEvents();
						表示要素.Add(p);
					}

					TestListView.ScrollIntoView(p);
				}
			}

			DoEvents();
			フォトズの全保存();
		}

		#endregion
		#region タスク処理

		/// <summary>
		/// Stops every background task. Each block cancels the source, awaits the task with any
		/// exception (cancellation included) swallowed, then nulls both fields so a later call
		/// skips that pair. Cancel(true) rethrows the first callback exception, and the outer catch
		/// absorbs it.
		/// </summary>
		private async Task タスクが終わっていなければ終了させる()
		{
			try { if (タスクC != null) { トークンソースC.Cancel(true); try { await タスクC; } catch { } トークンソースC = null; タスクC = null; } } catch { }
			try { if (タスクR != null) { トークンソースR.Cancel(true); try { await タスクR; } catch { } トークンソースR = null; タスクR = null; } } catch { }
			try { if (タスクH != null) { トークンソースH.Cancel(true); try { await タスクH; } catch { } トークンソースH = null; タスクH = null; } } catch { }
			try { if (タスクSA != null) { トークンソースSA.Cancel(true); try { await タスクSA; } catch { } トークンソースSA = null; タスクSA = null; } } catch { }
			try { if (タスクSK != null) { トークンソースSK.Cancel(true); try { await タスクSK; } catch { } トークンソースSK = null; タスクSK = null; } } catch { }

			// The P and K blocks also check the source for null. A task stored without a source is
			// dropped from its fields rather than cancelled.
			try { if (タスクP != null) { if (トークンソースP != null) { トークンソースP.Cancel(true); try { await タスクP; } catch { } } トークンソースP = null; タスクP = null; } } catch { }
			try { if (タスクK != null) { if (トークンソースK != null) { トークンソースK.Cancel(true); try { await タスクK; } catch { } } トークンソースK = null; タスクK = null; } } catch { }
			try { if (タスクE != null) { トークンソースE.Cancel(true); try { await タスクE; } catch { } トークンソースE = null; タスクE = null; } } catch { }
		}

		/// <summary>
		/// Same pattern as the method above, but it leaves タスクSK running.
		/// </summary>
		private async Task タスクが終わっていなければ終了させるSK()
		{
			try { if (タスクC != null) { トークンソースC.Cancel(true); try { await タスクC; } catch { } トークンソースC = null; タスクC = null; } } catch { }
			try { if (タスクR != null) { トークンソースR.Cancel(true); try { await タスクR; } catch { } トークンソースR = null; タスクR = null; } } catch { }
			try { if (タスクH != null) { トークンソースH.Cancel(true); try { await タスクH; } catch { } トークンソースH = null; タスクH = null; } } catch { }
			try { if (タスクSA != null) { トークンソースSA.Cancel(true); try { await タスクSA; } catch { } トークンソースSA = null; タスクSA = null; } } catch { }

			try { if (タスクP != null) { if (トークンソースP != null) { トークンソースP.Cancel(true); try { await タスクP; } catch { } } トークンソースP = null; タスクP = null; } } catch { }
			try { if (タスクK != null) { if (トークンソースK != null) { トークンソースK.Cancel(true); try { await タスクK; } catch { } } トークンソースK = null; タスクK = null; } } catch { }
			try { if (タスクE != null) { トークンソースE.Cancel(true); try { await タスクE; } catch { } トークンソースE = null; タスクE = null; } } catch { }
		}

		/// <summary>
		/// Leaves タスクSA running while stopping the other seven.
		/// </summary>
		private async Task タスクが終わっていなければ終了させるSA()
		{
			try { if (タスクC != null) { トークンソースC.Cancel(true); try { await タスクC; } catch { } トークンソースC = null; タスクC = null; } } catch { }
			try { if (タスクR != null) { トークンソースR.Cancel(true); try { await タスクR; } catch { } トークンソースR = null; タスクR = null; } } catch { }
			try { if (タスクH != null) { トークンソースH.Cancel(true); try { await タスクH; } catch { } トークンソースH = null; タスクH = null; } } catch { }
			try { if (タスクSK != null) { トークンソースSK.Cancel(true); try { await タスクSK; } catch { } トークンソースSK = null; タスクSK = null; } } catch { }

			try { if (タスクP != null) { if (トークンソースP != null) { トークンソースP.Cancel(true); try { await タスクP; } catch { } } トークンソースP = null; タスクP = null; } } catch { }
			try { if (タスクK != null) { if (トークンソースK != null) { トークンソースK.Cancel(true); try { await タスクK; } catch { } } トークンソースK = null; タスクK = null; } } catch { }
			try { if (タスクE != null) { トークンソースE.Cancel(true); try { await タスクE; } catch { } トークンソースE = null; タスクE = null; } } catch { }
		}

		/// <summary>
		/// Leaves タスクH running while stopping the other seven.
		/// </summary>
		private async Task タスクが終わっていなければ終了させるH()
		{
			try { if (タスクC != null) { トークンソースC.Cancel(true); try { await タスクC; } catch { } トークンソースC = null; タスクC = null; } } catch { }
			try { if (タスクR != null) { トークンソースR.Cancel(true); try { await タスクR; } catch { } トークンソースR = null; タスクR = null; } } catch { }
			try { if (タスクSA != null) { トークンソースSA.Cancel(true); try { await タスクSA; } catch { } トークンソースSA = null; タスクSA = null; } } catch { }
			try { if (タスクSK != null) { トークンソースSK.Cancel(true); try { await タスクSK; } catch { } トークンソースSK = null; タスクSK = null; } } catch { }

			try { if (タスクP != null) { if (トークンソースP != null) { トークンソースP.Cancel(true); try { await タスクP; } catch { } } トークンソースP = null; タスクP = null; } } catch { }
			try { if (タスクK != null) { if (トークンソースK != null) { トークンソースK.Cancel(true); try { await タスクK; } catch { } } トークンソースK = null; タスクK = null; } } catch { }
			try { if (タスクE != null) { トークンソースE.Cancel(true); try { await タスクE; } catch { } トークンソースE = null; タスクE = null; } } catch { }
		}

		/// <summary>
		/// Leaves タスクR running while stopping the other seven.
		/// </summary>
		private async Task タスクが終わっていなければ終了させるR()
		{
			try { if (タスクC != null) { トークンソースC.Cancel(true); try { await タスクC; } catch { } トークンソースC = null; タスクC = null; } } catch { }
			try { if (タスクH != null) { トークンソースH.Cancel(true); try { await タスクH; } catch { } トークンソースH = null; タスクH = null; } } catch { }
			try { if (タスクSA != null) { トークンソースSA.Cancel(true); try { await タスクSA; } catch { } トークンソースSA = null; タスクSA = null; } } catch { }
			try { if (タスクSK != null) { トークンソースSK.Cancel(true); try { await タスクSK; } catch { } トークンソースSK = null; タスクSK = null; } } catch { }

			try { if (タスクP != null) { if (トークンソースP != null) { トークンソースP.Cancel(true); try { await タスクP; } catch { } } トークンソースP = null; タスクP = null; } } catch { }
			try { if (タスクK != null) { if (トークンソースK != null) { トークンソースK.Cancel(true); try { await タスクK; } catch { } } トークンソースK = null; タスクK = null; } } catch { }
			try { if (タスクE != null) { トークンソースE.Cancel(true); try { await タスクE; } catch { } トークンソースE = null; タスクE = null; } } catch { }
		}

		#endregion

		#region WindowsFormsIntegration.PageVLC

		private bool タスクPが完了した;
		private bool タスクPがキャンセルされた;
		#endregion
	}
}
