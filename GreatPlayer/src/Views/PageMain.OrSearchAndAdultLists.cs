/*
 * Handles parts of the main page's list view: toggling a row's heart, two OR searches, a
 * most-played listing, and starting playback from a click. Each listing handler stores a number
 * under "検索で何が選ばれたか" in Application.Current.Properties, and the heart toggle reads that number to
 * rerun the same listing. Before building its rows, each listing cancels and awaits its own
 * background task (SA, SK or C fields). A new task then streams the rows one by one into 表示要素 and
 * all表示要素 on the UI thread. Playback handlers only set values in Application.Current.Properties
 * for other code to act on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GreatPlayer.Models;

namespace GreatPlayer.Views;

public partial class PageMain : Page
{
	/// <summary>
	/// Flips the favourite flag of the row at rowIndex, saves it with ハートの書き換え, then reruns the
	/// listing recorded under "検索で何が選ばれたか". Returns at once when rowIndex is -1, meaning no row is
	/// chosen.
	/// </summary>
	private void ムービースライス_ハートを記録する＿検索画面(object sender, RoutedEventArgs e)
	{
		int intDataIndex = rowIndex;
		if (intDataIndex == -1)
		{
			return;
		}

		フォトズテーブル foto = 表示要素[intDataIndex];

		// Only 1 counts as a heart, so 1 becomes 0 and any other value becomes 1.
		if (foto.I_Heart == 1)
		{
			foto.I_Heart = 0;
			foto.MyHeart = ハートの絵を返す(0);
		}
		else
		{
			foto.I_Heart = 1;
			foto.MyHeart = ハートの絵を返す(1);
		}

		new フォトズテーブル().ハートの書き換え(foto);

		object o_検索で何が選ばれたか = Application.Current.Properties["検索で何が選ばれたか"];
		// If no listing number has been stored yet, or the value is not an int, only the database
		// is changed and no list is rebuilt.
		if (o_検索で何が選ばれたか is not int)
		{
			return;
		}
		else
		{
			int i_検索で何が選ばれたか = (int)o_検索で何が選ばれたか;

			switch (i_検索で何が選ばれたか)
			{
				// Case numbers match the values the listing handlers store: 0 from
				// Adult再生回数TOP100表示_Click, 5 from Btn文字列検索OR_Click and 6 from
				// Btnキーワード文字列検索OR_Click.
				case 0:
					ムービースライス表示完了 = false;
					再生回数TOP100表示_Click(null, null);
					// DoEvents lets pending UI work run after the rerun. Only then is
					// スライス要素[rowIndex] read and its お気に入り度 flipped, testing against 0 rather than
					// 1.
					DoEvents();
					一行の要素 ish = スライス要素[rowIndex];
					if (ish.お気に入り度 == 0)
					{
						ish.お気に入り度 = 1;
						ish.ハート = ハートの絵を返す(1);
					}
					else
					{
						ish.お気に入り度 = 0;
						ish.ハート = ハートの絵を返す(0);
					}
					ムービースライス表示完了 = false;
					break;
				case 1:
					ムービースライス表示完了 = false;
					最近再生されたTOP100の表示_Click(null, null);
					DoEvents();
					一行の要素 sis = スライス要素[rowIndex];
					if (sis.お気に入り度 == 0)
					{
						sis.お気に入り度 = 1;
						sis.ハート = ハートの絵を返す(1);
					}
					else
					{
						sis.お気に入り度 = 0;
						sis.ハート = ハートの絵を返す(0);
					}
					ムービースライス表示完了 = false;
					break;
				case 2:
					ムービースライス表示完了 = false;
					// Case 2 rebuilds the slice view from the hearted-photo listing instead of
					// flipping one slice row.
					ハートが付いたフォトズの表示からのムービースライスの作成();
					break;
				case 3:
					Btn文字列検索_Click(null, null);
					DoEvents();
					一行の要素 s文 = スライス要素[rowIndex];
					if (s文.お気に入り度 == 0)
					{
						s文.お気に入り度 = 1;
						s文.ハート = ハートの絵を返す(1);
					}
					else
					{
						s文.お気に入り度 = 0;
						s文.ハート = ハートの絵を返す(0);
					}
					ムービースライス表示完了 = false;
					break;
				case 4:
					ムービースライス表示完了 = false;
					Btnキーワード文字列検索_Click(null, null);
					DoEvents();
					一行の要素 s全 = スライス要素[rowIndex];
					if (s全.お気に入り度 == 0)
					{
						s全.お気に入り度 = 1;
						s全.ハート = ハートの絵を返す(1);
					}
					else
					{
						s全.お気に入り度 = 0;
						s全.ハート = ハートの絵を返す(0);
					}
					ムービースライス表示完了 = false;
					break;
				case 5:
					Btn文字列検索OR_Click(null, null);
					DoEvents();
					一行の要素 s文O = スライス要素[rowIndex];
					if (s文O.お気に入り度 == 0)
					{
						s文O.お気に入り度 = 1;
						s文O.ハート = ハートの絵を返す(1);
					}
					else
					{
						s文O.お気に入り度 = 0;
						s文O.ハート = ハートの絵を返す(0);
					}
					ムービースライス表示完了 = false;
					break;
				case 6:
					ムービースライス表示完了 = false;
					Btnキーワード文字列検索OR_Click(null, null);
					DoEvents();
					一行の要素 s全O = スライス要素[rowIndex];
					if (s全O.お気に入り度 == 0)
					{
						s全O.お気に入り度 = 1;
						s全O.ハート = ハートの絵を返す(1);
					}
					else
					{
						s全O.お気に入り度 = 0;
						s全O.ハート = ハートの絵を返す(0);
					}
					ムービースライス表示完了 = false;
					break;
				// Any other number leaves the lists untouched.
				default:
					break;
			}

		}
	}

	public async void Btn文字列検索OR_Click(object sender, RoutedEventArgs e)
	{
		TbcMain.SelectedIndex = 0;
		ハートが付いたフォトズの表示をクリックした = false;
		ムービースライス表示完了 = false;

		ObservableCollection<フォトズテーブル> 新要素行 = new();
		// Stored so the heart toggle can rerun this search as case 5.
		Application.Current.Properties["検索で何が選ばれたか"] = 5;

		// The earlier population task is cancelled and awaited, and its fields are cleared, before
		// new rows are built. This keeps two loops from adding to 表示要素 at the same time.
		await タスクが終わっていなければ終了させるSA();

		if (タスクSA != null)
		{
			トークンソースSA.Cancel(true);
			try
			{
				// Whatever the cancelled task throws, such as OperationCanceledException, is
				// swallowed here.
				await タスクSA;
			}
			catch
			{ }
			finally
			{
				トークンソースSA = null;
				タスクSA = null;
			}
		}

		string s = Txb検索文字列.Text;
		// A blank or spaces-only box leaves 新要素行 empty, so the list below ends up cleared.
		if (s.Trim() == "")
		{
			//スペースのみは空欄扱いにする
		}
		else
		{
			List<string> Words = new();
			if (s != null)
			{
				// Full-width spaces become ASCII spaces so either kind splits words.
				// RemoveEmptyEntries drops the empty pieces left by repeated spaces.
				s = s.Replace('　', ' ');
				Words = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			}

			var qq = new フォトズテーブル().フォトズテーブルの全取得().Select(a => a);

			if (Words.Count() > 0)
			{
				// Take(0) gives an empty sequence of the right type. Each Union then adds the rows
				// matching one more word, which is what makes the search OR rather than AND.
				var q = qq.Take(0);

				foreach (var Word in Words)
				{
					q = q.Union(qq.Where(a => a.S_Alias.ToLower().Contains(Word.ToLower())));
				}
				qq = q;
			}

			// ToList runs the query once, so the file check loop below does not evaluate it again.
			qq = qq.DistinctByKey(a => a.S_Path).ToList();//ファイルパスが等しい行は削除する

			新要素行.Clear();
			foreach (var v in qq)
			{
				// Rows whose file is no longer on disk are left out.
				if (System.IO.File.Exists(v.S_Path))
				{
					DoEvents();
					新要素行.Add(v);
				}
			}
		}
		// The loop below reads the field トークンSA, so the new token source must be set before the
		// task starts.
		トークンソースSA = new CancellationTokenSource();
		トークンSA = トークンソースSA.Token;
		Application.Current.Properties["プレイリストタブが選択されているか"] = false;
		DoEvents();

		// Both collections are emptied before rows are streamed back in.
		表示要素.Clear();
		DoEvents();
		all表示要素.Clear();
		Application.Current.Properties["アイコンを描画する"] = true;

		DoEvents();
		表示要素.Clear();

		try
		{
			int WaitTime = 1;

			// The loop posts each row to the UI thread, scrolls to it and waits about 1 ms, so the
			// list fills visibly while the UI stays responsive. Cancellation is checked before
			// every row.
			タスクSA = Task.Run(async () =>
			{
				int cnt = 0;
				while (cnt < 新要素行.Count)
				{
					トークンSA.ThrowIfCancellationRequested();
					await this.Dispatcher.BeginInvoke(new Action(() =>
					{
						try
						{
							// If cancellation arrives after the add was posted, the row is skipped
							// and "アイコンを描画する" is set to false.
							if (!トークンSA.IsCancellationRequested)
							{
								DoEvents();
								// cnt is read inside the posted action. Because BeginInvoke is
								// awaited, the action finishes before cnt is incremented.
								表示要素.Add(新要素行[cnt]);
								DoEvents();
								all表示要素.Add(新要素行[cnt]);
							}
							else
							{
								Application.Current.Properties["アイコンを描画する"] = false;
							}

						}
						catch
						{
							// An error while adding clears both task fields, but the loop itself
							// goes on with the next row.
							トークンソースSA = null;
							タスクSA = null;
						}
					}));
					await TestListView.Dispatcher.BeginInvoke(new Action(() =>
					{
						TestListView.ScrollIntoView(新要素行[cnt]);
					}));
					await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));

					cnt += 1;
				}
			}, トークンSA);
			// The continuation runs on the UI context captured here, however the loop ended. It
			// clears the task fields and scrolls back to the first row.
			await タスクSA.ContinueWith((引数タスクSA) =>
			{
				トークンソースSA = null;
				タスクSA = null;

				TestListView.Dispatcher.BeginInvoke(new Action(() =>
				{
					if (新要素行.Count > 0)
					{
						TestListView.ScrollIntoView(新要素行[0]);
					}
				}));
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
		catch (OperationCanceledException)
		{
			トークンソースSA = null;
			タスクSA = null;
		}
		catch (ArgumentOutOfRangeException)
		{
			トークンソースSA = null;
			タスクSA = null;
		}
		finally
		{ }

		// Once population has ended, the view returns to the top row.
		if (表示要素.Count > 0)
		{
			TestListView.ScrollIntoView(表示要素[0]);
		}
	}

	/// <summary>
	/// Same flow as the alias OR search, but the words are matched against the メモ text of キーワードテーブル
	/// rows. It is recorded as number 6.
	/// </summary>
	public async void Btnキーワード文字列検索OR_Click(object sender, RoutedEventArgs e)
	{
		TbcMain.SelectedIndex = 0;
		ハートが付いたフォトズの表示をクリックした = false;
		ムービースライス表示完了 = false;

		ObservableCollection<フォトズテーブル> 新要素行 = new();
		Application.Current.Properties["検索で何が選ばれたか"] = 6;

		await タスクが終わっていなければ終了させるSK();

		if (タスクSK != null)
		{
			トークンソースSK.Cancel(true);
			try
			{
				await タスクSK;
			}
			catch
			{ }
			finally
			{
				トークンソースSK = null;
				タスクSK = null;
			}
		}

		string s = Txbキーワード検索文字列.Text;
		if (s.Trim() == "")
		{
			//スペースのみは空欄扱いにする
		}
		else
		{
			List<string> Words = new();
			if (s != null)
			{
				s = s.Replace('　', ' ');
				Words = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			}

			var ss = new キーワードテーブル().全文().Select(a => a);

			if (Words.Count() > 0)
			{
				var q = ss.Take(0);

				foreach (var Word in Words)
				{
					q = q.Union(ss.Where(a => a.メモ.ToLower().Contains(Word.ToLower())));
				}
				ss = q;
			}

			ss = ss.DistinctByKey(a => a.パス).ToList();//ファイルパスが等しい行は削除する

			IEnumerable<ファイル> sss = ss;

			Application.Current.Properties["アイコンを描画する"] = true;
			新要素行.Clear();
			foreach (var v in sss)
			{
				// Each keyword row is copied into a new フォトズテーブル with its path, alias and memo.
				// The heart is then taken from the stored favourite level for that path.
				フォトズテーブル vv = new フォトズテーブル();
				vv.S_Path = v.パス;
				vv.S_Alias = v.エイリアス;
				vv.S_Keyword = v.メモ;
				vv.MyColor = System.Windows.Media.Brushes.Black;

				var bb = new フォトズテーブル().お気に入りレベルの取得(v.パス);
				// A row is listed only if three things hold: a favourite-level record exists for
				// its path, プレイリストに存在するか returns true, and the file exists. Paths with no record
				// are dropped.
				if (bb.Count > 0)
				{ 
					if (bb[0].I_Heart == 1)
					{
						vv.I_Heart = 1;
						vv.MyHeart = ハートの絵を返す(1);
					}
					else
					{
						vv.I_Heart = 0;
						vv.MyHeart = ハートの絵を返す(0);
					}

					if (プレイリストに存在するか(vv) && System.IO.File.Exists(vv.S_Path))
					{
						DoEvents();
						新要素行.Add(vv);
					}
				}
			}
		}
		トークンソースSK = new CancellationTokenSource();
		トークンSK = トークンソースSK.Token;
		Application.Current.Properties["プレイリストタブが選択されているか"] = false;
		DoEvents();

		表示要素.Clear();
		DoEvents();
		all表示要素.Clear();
		Application.Current.Properties["アイコンを描画する"] = true;

		DoEvents();
		表示要素.Clear();

		try
		{
			int WaitTime = 1;

			タスクSK = Task.Run(async () =>
			{
				int cnt = 0;
				while (cnt < 新要素行.Count)
				{
					トークンSK.ThrowIfCancellationRequested();
					await this.Dispatcher.BeginInvoke(new Action(() =>
					{
						try
						{
							if (!トークンSK.IsCancellationRequested)
							{
								DoEvents();
								表示要素.Add(新要素行[cnt]);
								DoEvents();
								all表示要素.Add(新要素行[cnt]);
							}
							else
							{
								Application.Current.Properties["アイコンを描画する"] = false;
							}

						}
						catch
						{
							トークンソースSK = null;
							タスクSK = null;
						}
					}));
					await TestListView.Dispatcher.BeginInvoke(new Action(() =>
					{
						TestListView.ScrollIntoView(新要素行[cnt]);
					}));
					await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));

					cnt += 1;
				}
			}, トークンSK);
			await タスクSK.ContinueWith((引数タスクSK) =>
			{
				トークンソースSK = null;
				タスクSK = null;

				TestListView.Dispatcher.BeginInvoke(new Action(() =>
				{
					if (新要素行.Count > 0)
					{
						TestListView.ScrollIntoView(新要素行[0]);
					}
				}));
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
		catch (OperationCanceledException)
		{
			トークンソースSK = null;
			タスクSK = null;
		}
		catch (ArgumentOutOfRangeException)
		{
			トークンソースSK = null;
			タスクSK = null;
		}
		finally
		{ }

		if (表示要素.Count > 0)
		{
			TestListView.ScrollIntoView(表示要素[0]);
		}
	}

	private void imgVideoSlice_PreviewMouseDown(object sender, MouseButtonEventArgs e)
	{
		// The image is split into six equal columns. For example, an ActualWidth of 600 gives
		// columns 100 wide, so a click at X=250 yields 番号 2.
		Point ポイント = e.GetPosition(imgVideoSlice);
		double 要素位置 = ポイント.X;
		double 幅 = imgVideoSlice.ActualWidth / 6.0d;
		int 番号 = (int)(要素位置 / 幅);

		フォトズテーブル 再生項目 = Application.Current.Properties["フォトのスライスの再生項目"] as フォトズテーブル;
		// Nothing happens unless "フォトのスライスの再生項目" holds a フォトズテーブル.
		if (再生項目 != null)
		{
			Application.Current.Properties["番号"] = 番号;
			Application.Current.Properties["再生項目"] = 再生項目;

			// Playback is requested only through these flags; the column number goes along under
			// "番号".
			Application.Current.Properties["再生指示キック"] = true;
			Application.Current.Properties["ビデオ画面に遷移指令"] = true;
		}
	}
	private void Btn検索_Click(object sender, RoutedEventArgs e)
	{
		// Stops with an error message when the MyVideos folder path comes back empty.
		if (Environment.GetFolderPath(Environment.SpecialFolder.MyVideos) == "")
		{
			System.Windows.MessageBox.Show(@"エクスプローラーで、有効なビデオフォルダを指定してください。", APP_NAME, MessageBoxButton.OK, MessageBoxImage.Hand);
			return;
		}

		string 検索文字列 = Txbプレイリストサーチャー.Text;
		// The searcher text is used both as the new playlist's name and as the AND-search query.
		名前付きプレイリスト追加(検索文字列);

		選択インデックス = 0;
		DoEvents();
		表示要素.Clear();
		all表示要素.Clear();

		var a = new 検索候補表示行().検索候補表示群AND(検索文字列);

		int 番号数 = 0;
		System.Windows.MessageBox.Show("追加します", APP_NAME, MessageBoxButton.OK, MessageBoxImage.Information);
		DoEvents();
		foreach (var q in a)
		{
			DoEvents();
			// Each candidate becomes an unhearted row. 番号数++ numbers I_Order 0, 1, 2 and so on in
			// candidate order.
			フォトズテーブル foto = new フォトズテーブル()
			{
				I_TargetDB = 0,
				I_Heart = 0,
				MyHeart = ハートの絵を返す(0),
				MyColor = System.Windows.Media.Brushes.Black,
				S_Alias = q.検索候補表示文字,
				S_Path = q.検索候補表示パス,
				I_Order = 番号数++,
			};
			DoEvents();
			表示要素.Add(foto);
			DoEvents();
			all表示要素.Add(foto);
			DoEvents();
		}
		// All rows are saved once, after both lists are filled.
		フォトズの全保存();
		System.Windows.MessageBox.Show("追加されました", APP_NAME, MessageBoxButton.OK, MessageBoxImage.Information);
	}
	private void BtnAdult_Click(object sender, RoutedEventArgs e)
	{
		// Only switches the theme combo box to index 1.
		cmbテーマ.SelectedIndex = 1;
	}
	private void DG1_PreviewMouseDown(object sender, MouseButtonEventArgs e)
	{
		// 1個前に選択された番号　一時的に番号を記録
		if (DG1.SelectedIndex != -1)
		{
			// With a selection present, the current index is remembered, 番号 is taken from the
			// click, and the selection is cleared. With no selection (-1), nothing changes.
			oldDG1SelectedIndex = DG1.SelectedIndex;
			番号 = 選択された番号の取得(sender, e);
			DG1.SelectedIndex = -1;
			// 一時的な番号保持のため
			//一つ前の選択を無しにする
		}
	}
	/// <summary>
	/// Lists the 100 most-played items and stores 0 as the listing number. Each 再生情報テーブル is cast to
	/// フォトズテーブル, and its heart comes from the stored favourite level, or 0 when there is no record.
	/// Missing files are skipped, and the rows are then streamed in with the C task fields.
	/// </summary>
	private async void Adult再生回数TOP100表示_Click(object sender, RoutedEventArgs e)
	{
		TbcMain.SelectedIndex = 0;
		ハートが付いたフォトズの表示をクリックした = false;
		ムービースライス表示完了 = false;

		ObservableCollection<フォトズテーブル> 新要素行 = new();
		Application.Current.Properties["検索で何が選ばれたか"] = 0;

		await タスクが終わっていなければ終了させるC();

		if (タスクC != null)
		{
			トークンソースC.Cancel(true);
			try
			{
				await タスクC;
			}
			catch
			{ }
			finally
			{
				トークンソースC = null;
				タスクC = null;
			}
		}

		List<再生情報テーブル> 再生回数TOP100 = 再生回数TOP100の取得();
		新要素行.Clear();
		foreach (var v in 再生回数TOP100)
		{
			フォトズテーブル フォトズテーブル = (フォトズテーブル)v;

			var a = new フォトズテーブル().お気に入りレベルの取得(v.S_Path);
			if (a.Count > 0)
			{
				var b = a[0];
				フォトズテーブル.I_Heart = b.I_Heart;
				フォトズテーブル.MyHeart = ハートの絵を返す(b.I_Heart);
			}
			else
			{
				フォトズテーブル.I_Heart = 0;
				フォトズテーブル.MyHeart = ハートの絵を返す(0);
			}

			if (System.IO.File.Exists(フォトズテーブル.S_Path))
			{
				DoEvents();
				新要素行.Add(フォトズテーブル);
			}
		}

		トークンソースC = new CancellationTokenSource();
		トークンC = トークンソースC.Token;

		// Returns without showing anything when there is no current Application.
		if (Application.Current == null)
		{
			return;
		}
		Application.Current.Properties["プレイリストタブが選択されているか"] = false;
		DoEvents();

		表示要素.Clear();
		DoEvents();
		all表示要素.Clear();
		Application.Current.Properties["アイコンを描画する"] = true;

		DoEvents();
		表示要素.Clear();

		try
		{
			int WaitTime = 1;

			タスクC = Task.Run(async () =>
			{
				int cnt = 0;
				while (cnt < 新要素行.Count)
				{
					トークンC.ThrowIfCancellationRequested();
					await this.Dispatcher.BeginInvoke(new Action(() =>
					{
						try
						{
							if (!トークンC.IsCancellationRequested)
							{
								DoEvents();
								表示要素.Add(新要素行[cnt]);
								DoEvents();
								all表示要素.Add(新要素行[cnt]);
							}
							else
							{
								Application.Current.Properties["アイコンを描画する"] = false;
							}

						}
						catch
						{
							トークンソースC = null;
							タスクC = null;
						}
					}));
					await TestListView.Dispatcher.BeginInvoke(new Action(() =>
					{
						TestListView.ScrollIntoView(新要素行[cnt]);
					}));
					await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));

					cnt += 1;
				}
			}, トークンC);
			await タスクC.ContinueWith((引数タスクC) =>
			{
				トークンソースC = null;
				タスクC = null;

				TestListView.Dispatcher.BeginInvoke(new Action(() =>
				{
					if (新要素行.Count > 0)
					{
						TestListView.ScrollIntoView(新要素行[0]);
					}
				}));
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
		catch (OperationCanceledException)
		{
			トークンソースC = null;
			タスクC = null;
		}
		catch (ArgumentOutOfRangeException)
		{
			トークンソースC = null;
			タスクC = null;
		}
		finally
		{ }

		if (表示要素.Count > 0)
		{
			TestListView.ScrollIntoView(表示要素[0]);
		}
	}
	private void Adult最近再生されたTOP100の表示_Click(object sender, RoutedEventArgs e)
	{

	}

	private void Adultハートが付いたフォトズの表示_Click(object sender, RoutedEventArgs e)
	{

	}

	private void BtnMotionImage_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		// I_Order is renumbered first so each row's order matches its position before the row is
		// read and copied.
		インデックス付け();
		object o = (sender as Button).Tag;
		int intDataIndex;
		try
		{
			// A null or non-numeric Tag lands in the catch and becomes -1, so nothing is played.
			intDataIndex = int.Parse(o.ToString());
		}
		catch
		{
			intDataIndex= -1;
		}
		if (intDataIndex < 0)
		{
			return;
		}

		Application.Current.Properties["選択行"] = intDataIndex;
		フォトズテーブル foto = 表示要素[intDataIndex];

		// On tab 0 the stored item is deleted and added again. The new copy has the play count
		// raised by 1 and the play time set to now, with milliseconds.
		if (TabControlMain.SelectedIndex == 0)//フォト
		{
			new フォトズテーブル().アイテムの削除(foto);

			フォトズテーブル 再生項目 = new()
			{
				S_Path = foto.S_Path,
				S_Alias = System.IO.Path.GetFileName(foto.S_Path),
				MyColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 0, 0)),
				I_ColorA = foto.I_ColorA, I_ColorR = foto.I_ColorR, I_ColorG = foto.I_ColorG, I_ColorB = foto.I_ColorB,
				I_TargetDB = foto.I_TargetDB,
				I_Heart = foto.I_Heart,
				S_Keyword = foto.S_Keyword,

				S_RegisterDateTime = foto.S_RegisterDateTime,
				I_PlaylistsNo = foto.I_PlaylistsNo,

				I_Order = foto.I_Order,
				S_PlayDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
				I_PlayCount = foto.I_PlayCount + 1,
			};
			new フォトズテーブル().アイテムの追加(再生項目);
			foto.S_PlayDateTime = 再生項目.S_PlayDateTime;
			foto.I_PlayCount = 再生項目.I_PlayCount;
			再生項目.MyHeart = ハートの絵を返す(再生項目.I_Heart);

			Application.Current.Properties["再生項目"] = 再生項目;
			Application.Current.Properties["再生指示キック"] = true;
		}
		if (TabControlMain.SelectedIndex != 0)
		{
			// On other tabs the colour channels and I_TargetDB are not copied. The item is added
			// when its path is not yet registered for target 0, and updated otherwise.
			フォトズテーブル 再生項目 = new()
			{
				S_Path = foto.S_Path,
				S_Alias = System.IO.Path.GetFileName(foto.S_Path),
				MyColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 0, 0)),
				I_Heart = foto.I_Heart,
				S_Keyword = foto.S_Keyword,

				S_RegisterDateTime = foto.S_RegisterDateTime,
				I_PlaylistsNo = foto.I_PlaylistsNo,

				I_Order = foto.I_Order,
				S_PlayDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
				I_PlayCount = foto.I_PlayCount + 1,
			};
			foto.S_PlayDateTime = 再生項目.S_PlayDateTime;
			foto.I_PlayCount = 再生項目.I_PlayCount;
			再生項目.MyHeart = ハートの絵を返す(再生項目.I_Heart);

			if (!new フォトズテーブル().既に登録されている(0, foto.S_Path))
			{
				new フォトズテーブル().アイテムの追加(再生項目);
			}
			else
			{
				new フォトズテーブル().アイテムの更新(0, 再生項目);
			}

			Application.Current.Properties["再生項目"] = 再生項目;
			Application.Current.Properties["再生指示キック"] = true;
		}
		// Each row passes through フォトズテーブルの全コピー into a new collection, which is stored with its
		// count for the video screen.
		var 要素行 = new ObservableCollection<フォトズテーブル>();
		foreach (フォトズテーブル ff in 表示要素)
		{
			フォトズテーブル fo = new フォトズテーブル().フォトズテーブルの全コピー(ff);
			要素行.Add(fo);
		}
		Application.Current.Properties["要素行"] = 要素行;
		Application.Current.Properties["要素数"] = 要素行.Count;

		Application.Current.Properties["ビデオ画面に遷移指令"] = true;
	}

	// インデックスを再付与するメソッド
	private void インデックス付け()
	{
		// Sets each row's I_Order to its position, so rows A, B, C get 0, 1, 2. Null rows are
		// skipped but still count as positions.
		foreach (var foto in 表示要素)
		{
			if (foto != null) // nullチェックを追加
			{
				foto.I_Order = 表示要素.IndexOf(foto);
			}
		}
	}
}
