/*
 * Handles the main page's photo list: drag-and-drop reordering and file adding, heart toggling,
 * MP3 export with tags and optional iTunes registration, double-click playback, playlist and
 * search views, and row hit-testing. Much state is shared through Application.Current.Properties.
 * The drop and mouse-down handlers read "プレイリストタブが選択されているか", and playback publishes "再生項目",
 * "再生指示キック", "要素行", "要素数" and "ビデオ画面に遷移指令" for other code to act on. A drag starts in
 * TestListView_PreviewMouseLeftButtonDown, which records フォトズ選択インデックス, and TestListView_Drop moves
 * that row. Finding a row by mouse position goes through GetPhotosCurrentIndex, which can only
 * find rows whose containers exist.
 */
using GreatPlayer.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using iTunesLib;
using Path = System.IO.Path;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using MessageBox = System.Windows.MessageBox;
using System.Collections.ObjectModel;

namespace GreatPlayer.Views{
/// <summary>
    /// PageMain.xaml の相互作用ロジック
    /// </summary>
    public partial class PageMain:Page
    {
#region ドラッグアンドドロップ関係の処理
/* Dropイベントの処理 */
private void TestListView_Drop(System.Object sender, System.Windows.DragEventArgs e)
{ 
  if (Application.Current == null) { return; }
  // Drops are ignored unless the playlist tab is marked as selected. The property is unboxed
  // directly, so it must be set before any drop arrives.
  if (((bool)Application.Current.Properties["プレイリストタブが選択されているか"]) == false) { return; }
  Application.Current.Properties["CURSOR"] = System.Windows.Input.Cursors.Arrow;

  // A フォトズテーブル payload comes from the drag started in TestListView_PreviewMouseLeftButtonDown, so
  // this branch reorders rows within the list.
  if(e.Data.GetDataPresent(typeof(フォトズテーブル)))//並べ替え
  {
   if(選択インデックス<0){ return; }//読み手を指定していなかった場合は戻る

   DependencyObject dep = e.OriginalSource as DependencyObject;
   object targetItem = GetItemData(TestListView, dep);
   int? targetIndex = GetItemIndex(TestListView, targetItem);
   // A null or negative target index ends the drop without any change.
   if(targetIndex<0){ return; }
   if(targetIndex==null){ return; }
   if(targetIndex>表示要素.Count-1)
   {
    MessageBox.Show("This row-index cannot be drop", "お知らせ", MessageBoxButton.OK, MessageBoxImage.Exclamation);
    return;
   }

   // Dropping a row onto itself skips the move, but the list is still saved below.
   if(targetIndex != フォトズ選択インデックス)
   {
    if(フォトズ選択インデックス<0){ return; }//配達人が子猫を持っていなかった場合は戻る

    // The moved row is taken out before insertion, so targetIndex indexes the list after removal; moving
    // row 1 to index 3 in a 5-row list puts it after the rows that were at 2 and 3.
    フォトズテーブル wrk = (フォトズテーブル)表示要素[フォトズ選択インデックス];
    DoEvents();
    表示要素.RemoveAt(フォトズ選択インデックス);
    DoEvents();
    表示要素.Insert((int)targetIndex, wrk);

    if (Application.Current == null) { return; }
    // 選択行 holds the row index stored by the double-click handlers. It is -1 when none is stored.
    int 選択行;
    if (Application.Current.Properties["選択行"] != null)
    {
     選択行 = (int)Application.Current.Properties["選択行"];
    }
    else
    {
     選択行 = -1;
    }

    //選択行の位置振り返しの処理;
    if (フォトズ選択インデックス == 選択行)
    {
     Application.Current.Properties["選択行"] = targetIndex;
    }
    else if (フォトズ選択インデックス > 選択行){
     // Both tests compare the local copy, not the updated property, so at most one of them adds 1.
     if(選択行 > targetIndex) { Application.Current.Properties["選択行"] = (int)Application.Current.Properties["選択行"] + 1; }
     if(選択行 == targetIndex) { Application.Current.Properties["選択行"] = (int)Application.Current.Properties["選択行"] + 1; }
    }
    else if (フォトズ選択インデックス < 選択行) {
     if(選択行 == targetIndex) { Application.Current.Properties["選択行"] = (int)Application.Current.Properties["選択行"] - 1; }
     if(選択行 < targetIndex) { Application.Current.Properties["選択行"] = (int)Application.Current.Properties["選択行"] - 1; }
    }

    // I_Order is renumbered from 0 in display order, so the saved order matches what the list
    // shows.
    int wkI = 0;
    foreach (var item in 表示要素)
    {
     item.I_Order =  wkI++;
    }
   }

   // Saves all rows of the list, including the renumbered I_Order values.
   フォトズの全保存();
  }
  else if(e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))//新規追加
  {
   // With no playlist, or none selected, a new playlist is created and entry 0 becomes the target
   // before the files are added.
   if (プレイリスツリスト.Count == 0 || 選択インデックス == -1)
   {
    プレイリストの新規作成(null, null);
    選択インデックス = 0;
   }
   DoEvents();
   string[] strArray = e.Data.GetData(System.Windows.DataFormats.FileDrop) as string[];　//ドロップした項目のパスを取得
   ファイルのパスからフォトズの追加(strArray);
  }

  // Both branches reach this reset. The early returns above leave the flag as it was.
  ムービースライス表示完了 = false;
}
#endregion
#region 右クリック機能の処理

//ハート
private void ハートを記録する_エクスプローラー画面(System.Object sender, System.Windows.RoutedEventArgs e)
{
 // Toggles the heart: 1 becomes 0, and any other value becomes 1. The picture follows the new
 // value, and ハートの書き換え stores it.
 int SelectedIndex =TestListView.SelectedIndex;
 if (SelectedIndex == -1) { return; }
 フォトズテーブル wrk = (フォトズテーブル)表示要素[SelectedIndex];
 if (wrk.I_Heart == 1)
 {
  wrk.I_Heart = 0;
  wrk.MyHeart =  ハートの絵を返す(0);
 }
 else
 {
  wrk.I_Heart = 1;
  wrk.MyHeart = ハートの絵を返す(1);
 }
 フォトズテーブル Wtbl = new フォトズテーブル();
 Wtbl.ハートの書き換え(wrk);
 // After the change, the explorer view is rebuilt from 選択されたフルパス.
 エクスプローラーのフォトの表示(選択されたフルパス);

}

//ハート
private void ハートを記録する＿キーワード画面(System.Object sender, System.Windows.RoutedEventArgs e)
{
 // Same toggle as the explorer version, but the view is not reloaded.
 int SelectedIndex =TestListView.SelectedIndex;
 if (SelectedIndex == -1) { return; }

 フォトズテーブル wrk = (フォトズテーブル)表示要素[SelectedIndex];
 if (wrk.I_Heart == 1)
 {
  wrk.I_Heart = 0;
  wrk.MyHeart =  ハートの絵を返す(0);
 }
 else
 {
  wrk.I_Heart = 1;
  wrk.MyHeart = ハートの絵を返す(1);
 }
 フォトズテーブル Wtbl = new フォトズテーブル();
 Wtbl.ハートの書き換え(wrk);

}

//ハート
private void ハートを記録する＿検索画面(System.Object sender, System.Windows.RoutedEventArgs e)
{
 // Same toggle as the explorer version. The search selection property is read, but its value is
 // not used.
 int SelectedIndex =TestListView.SelectedIndex;
 if (SelectedIndex == -1) { return; }
 フォトズテーブル wrk = (フォトズテーブル)表示要素[SelectedIndex];
 if (wrk.I_Heart == 1)
 {
  wrk.I_Heart = 0;
  wrk.MyHeart =  ハートの絵を返す(0);
 }
 else
 {
  wrk.I_Heart = 1;
  wrk.MyHeart = ハートの絵を返す(1);
 }
 フォトズテーブル Wtbl = new フォトズテーブル();
 Wtbl.ハートの書き換え(wrk);
 _ = Application.Current.Properties["検索で何が選ばれたか"];
}
#endregion
#region MP3に出力する処理
private void MP3出力する(System.Object sender, System.Windows.RoutedEventArgs e)
{
 //プレイリストが1つも選択されていないか探す
 int SelectPlaylistIndex = TestPlaylists.SelectedIndex;
 // Needs both a selected playlist and a selected photo. The playlist's S_Alias names both the
 // output folder and the album.
 if (SelectPlaylistIndex == -1) { return; }

 //フォトズ行が1つも選択されていないか探す
 int SelectedPhotoIndex = TestListView.SelectedIndex;
 if (SelectedPhotoIndex == -1) { return; }

 //変数生成 & ビューで選択項目fがスクロールされるとき、見え方をキレイにするおまじない
 プレイリスツテーブル WtblP = (プレイリスツテーブル)プレイリスツリスト[SelectPlaylistIndex];
 TestPlaylists.ScrollIntoView(WtblP);

 var プレイリスト名 = プレイリスツリスト[SelectPlaylistIndex].S_Alias;

 //もしおった場合 フォルダ名を作る 何も無い状態になる
 Directory.CreateDirectory(出力場所 + @"\" + プレイリスト名);

 //全体をビジーマークして PGBが進むのを可視化する
 Cursor = System.Windows.Input.Cursors.Wait;

 DoEvents();
 PgbToMP3.Value = 0;
 DoEvents();
 フォトズテーブル Wtbl1 = (フォトズテーブル)表示要素[SelectedPhotoIndex];
 一行の要素 p = new 一行の要素 { S_RegisterDateTime = Wtbl1.S_RegisterDateTime, FilePath = Wtbl1.S_Path, FileName = Wtbl1.S_Alias };
 // The file number is the row position plus one, so row 4 becomes 5 and its name starts with
 // [005].
 int Kazu = SelectedPhotoIndex;
 if (フィルター通過(p.FilePath))
 {
 ファイル変換(++Kazu, p, プレイリスト名);
 }
 else
 {
 // A file the filter rejects is not converted, so there is nothing to tag or register.
 Cursor = System.Windows.Input.Cursors.Arrow;
 return;
 }
 DoEvents();
 PgbToMP3.Value = 0;
 DoEvents();

 // TagLib opens the file at this path, so the path is built from the same number and name that
 // were passed to ファイル変換.
 string lt = 出力場所 + "\\" + プレイリスト名 + "\\" + Kazu.ToString("[000]") + p.FileName + ".mp3";
 

 TagLib.File file2 = TagLib.File.Create(lt);

 // In the format [000] the brackets are literal text and the digits are zero-padded to three
 // places, so 5 gives [005].
 file2.Tag.Title = Kazu.ToString("[000]") + p.FileName;
 file2.Tag.Performers = new string[] { "" };
 file2.Tag.AlbumArtists = new string[] { プレイリスト名 };
 file2.Tag.Album = "[MP3]" + プレイリスト名;
 file2.Tag.Track = (uint)Kazu;
 // For a single export, TrackCount is the number of displayed rows, not the number of files
 // written.
 file2.Tag.TrackCount = (uint)表示要素.Count;
 file2.Save();
 DoEvents();

 flgUseITunes = (bool)Application.Current.Properties["iTunesへの自動登録の設定"];
 if (flgUseITunes)
 {
  try
  {
   // A single export reuses an existing user playlist of this name and adds to it. Any iTunes
   // error is swallowed, and success is still reported.
   iTunesLib.IITUserPlaylist ittplay1 = 新プレイリストを作るか返す(プレイリスト名);
   ittplay1.AddFile(lt);
  }
  catch{}
 }

 Cursor = System.Windows.Input.Cursors.Arrow;
 MessageBox.Show("MP3に出力しました。", "お知らせ", MessageBoxButton.OK, MessageBoxImage.Exclamation);
 DoEvents();
 PgbToMP3.Value = 0;
 DoEvents();
 System.Diagnostics.Process.Start("explorer", 出力場所);
}
#endregion
#region mp3化で使う処理
/// <summary>
/// Creates the iTunes COM object on first use, then deletes any same-named user playlist and makes
/// a new one, so a batch export replaces its contents. It shows a message and returns null on
/// failure.
/// </summary>
private IITUserPlaylist Get新プレイリスト(string 新プレイリストの名前)
{
 if (iTunes == null) { iTunes = new iTunesApp(); }
 IITUserPlaylist Wtbl1;

 try 
 {
  Wtbl1 = 掃除して新プレイリストを作る(新プレイリストの名前);
 }
 catch
 {
  MessageBox.Show("新プレイリストの作成に失敗しました");
  return null;
 }
 // The helpers catch their own errors and give null, which is a failure too.
 if (Wtbl1 == null) { MessageBox.Show("新プレイリストの作成に失敗しました"); }
 return Wtbl1;            
}


/// <summary>
  /// UserPlaylist を取得する
  /// </summary>
  private IITUserPlaylist GetUserPlaylistByName(string playlistName)
  {
   // Any error, including one from a null iTunes field, gives null instead of throwing.
   try
   {
    var source = iTunes.Sources[1];  // iTunes内の「ライブラリ」を取得する
    //プレイリストを取得する。該当するプレイリストが存在しない場合は null が返る
    //Playlists()は インデックス・文字列 どちらもOK
    var playlist = source.Playlists[playlistName];
        
    if (playlist != null)
    {
     // A name that matches a playlist of another kind counts as not found, so callers then create
     // a new user playlist.
     if (playlist.Kind != ITPlaylistKind.ITPlaylistKindUser) { return null; }
     return (IITUserPlaylist)playlist;
    }
    return null;
   }
   catch{ return null; }
  }

  /// <summary>
  /// UserPlaylist を新規作成する
  /// </summary>
  private IITUserPlaylist CreateUserPlaylist(string playlistName)
  {
   try
   {
    // A failure in either the creation or the cast gives null.
    IITUserPlaylist p = (IITUserPlaylist)iTunes.CreatePlaylist(playlistName);
    return p;
   }
   catch { return null; }
  }

  //既にあるプレイリストを返すか、新しいプレイリストを作成するかして返す
  private IITUserPlaylist 新プレイリストを作るか返す(string playlistName)
  {
   try
   {
    // Reuses the named user playlist, or makes one if there is none. Any failure gives null.
    if (iTunes == null) { iTunes = new iTunesApp(); }
    var playlist = GetUserPlaylistByName(playlistName);
    if (playlist == null) { return CreateUserPlaylist(playlistName); }

    return playlist;
   }
   catch{ return null; }
  }

  //一旦削除して新しいプレイリストを作り直す
  private IITUserPlaylist 掃除して新プレイリストを作る(string playlistName)
  {
   try
   {
    // Deletes only a user playlist found by this name. If creation then fails, null is returned
    // and the old playlist is already gone.
    var playlist = GetUserPlaylistByName(playlistName);
    if(playlist != null) { playlist.Delete(); }//削除
    return CreateUserPlaylist(playlistName);
   }
   catch { return null; }
  }
#endregion
#region ビューのダブルクリックの処理
// 新MP3出力するボタン
private void OutputMP3_Click(object sender, System.Windows.RoutedEventArgs e)
{
 //プレイリストが1つも選択されていないか探す
 int SelectPlaylistIndex = TestPlaylists.SelectedIndex;
 if (SelectPlaylistIndex == -1) { return; }
 //変数生成 & ビューで選択項目fがスクロールされるとき、見え方をキレイにするおまじない
 プレイリスツテーブル WtblP = (プレイリスツテーブル)プレイリスツリスト[SelectPlaylistIndex];
 TestPlaylists.ScrollIntoView(WtblP);
 var プレイリスト名 = プレイリスツリスト[SelectPlaylistIndex].S_Alias;
 //もしおった場合 フォルダ名を作る 何も無い状態になる 全体をビジーマークして キーワードリストは動かさない ので、大丈夫
 Directory.CreateDirectory(出力場所 + @"\" + プレイリスト名);
 Cursor = System.Windows.Input.Cursors.Wait;
 DoEvents();
 PgbToMP3.Value = 0;
 DoEvents();

 // Photosの変換 supplies the rows to export. They are copied into a List so rows can be removed from
 // it later.
 var p1 = Photosの変換();
 PgbToMP3.Value = 0;
 // The progress bar counts every row, whether it is converted or skipped.
 PgbToMP3.Maximum = p1.Count;
 // Kazu numbers only converted files. With rows A, B (rejected) and C, the files are [001]A and
 // [002]C.
 int Kazu = 0;
 var List = new List<一行の要素>();
 foreach (var item in p1)
 {
  List.Add(item);
 }
 
 foreach (var item in List)
 {
 // フィルター通過 is called again in the RemoveAll below, so it must give the same answer both times for
 // the numbers to line up.
 if (フィルター通過(item.FilePath))
 {
 ファイル変換(++Kazu, item, プレイリスト名);
 }
  PgbToMP3.Value++;
  DoEvents();
 }
 DoEvents();
 PgbToMP3.Value = 0;
 DoEvents();
 Kazu = 0;
 // Tagging and the iTunes loop skip and number the items as the conversion did, so they open
 // the names written above.
 List.RemoveAll(item => !フィルター通過(item.FilePath));
 foreach (var item in List)
 {
  Kazu++;
  // The numbering is rebuilt the same way, so in the example above [002] opens C's file.
  TagLib.File file2 = TagLib.File.Create(出力場所 + "\\" + プレイリスト名 + "\\" + Kazu.ToString("[000]") + item.FileName + ".mp3");

  file2.Tag.Title = Kazu.ToString("[000]") + item.FileName;
  file2.Tag.Performers = new string[] { "" };
  file2.Tag.AlbumArtists = new string[] { プレイリスト名 };
  file2.Tag.Album = "[MP3]" + プレイリスト名;
  file2.Tag.Track = (uint)Kazu;
  // TrackCount is the number of converted files.
  file2.Tag.TrackCount = (uint)List.Count;
  file2.Save();
  PgbToMP3.Value++;
  DoEvents();
 }

 // Any exception in this block, including one from AddFile, stops the remaining registrations and
 // is swallowed. The finish message still appears.
 try
 {
  iTunesLib.IITUserPlaylist ittplay1 = null;

  flgUseITunes = (bool)Application.Current.Properties["iTunesへの自動登録の設定"];
  if (flgUseITunes)
  {
   // The playlist is rebuilt empty, then the files are added in number order.
   ittplay1 = Get新プレイリスト(プレイリスト名);
  }
  DoEvents();
  PgbToMP3.Value = 0;
  DoEvents();
  Kazu = 0;
  foreach (var item in List)
  {
   Kazu++;
   string lt = 出力場所 + "\\" + プレイリスト名 + "\\" + Kazu.ToString("[000]") + item.FileName + ".mp3";
   flgUseITunes = (bool)Application.Current.Properties["iTunesへの自動登録の設定"];
   if (flgUseITunes)
   {
    ittplay1.AddFile(lt);
   }
   PgbToMP3.Value++;
   DoEvents();
  }
 }
 catch { }

 Cursor = System.Windows.Input.Cursors.Arrow;
 MessageBox.Show("MP3に出力しました。", "お知らせ", MessageBoxButton.OK, MessageBoxImage.Exclamation);
 DoEvents();
 PgbToMP3.Value = 0;
 DoEvents();
 // Opens the output folder through the button handler, passing no sender or arguments.
 格納フォルダを開く_Click(null, null);
}
#endregion
#region ビュー周りの処理
#region キーワードリストの選択が変わったときの処理（最初に読み込んだ時以外）
private void KeyWordLists_SelectionChanged(object sender, SelectionChangedEventArgs e)
{
 // Any selection change switches TbcMain to its first tab and clears the slice-display flag.
 TbcMain.SelectedIndex = 0;
 ムービースライス表示完了 = false;
 チェンジフラグKeyWordLists = true;

 // A cleared selection (-1) keeps the previous index in both the field and the property.
 if(KeyWordLists.SelectedIndex  != -1) { 
  キーワード選択インデックス= KeyWordLists.SelectedIndex;
  Application.Current.Properties["キーワード選択インデックス"] = キーワード選択インデックス;
 }

 // チェンジフラグKeyWordLists stays true only when the kept index is -1.
 if (キーワード選択インデックス == -1) { return; }
 チェンジフラグKeyWordLists = false;
}
#endregion

//ビュー項目がダブルクリックされたとき
public void TestListView_PreviewMouseDoubleClickFirst()
{
 //最初から再生
 if (表示要素.Count <= 0) { return; }
 // Always plays the first row and stores 0 as 選択行.
 int index = 0;
 Application.Current.Properties["選択行"] = index;
 フォトズテーブル wrk = (フォトズテーブル)表示要素[index];
 フォトズテーブル ntab = new フォトズテーブル();
 // The stored record is deleted and then added again with the current play time and the play count
 // raised by 1, instead of being updated in place.
 ntab.アイテムの削除(wrk);

 // MyColor is opaque black (alpha 255, RGB 0). The masks leave these constants unchanged.
 フォトズテーブル Wtbl = new フォトズテーブル
 {
  S_Path = wrk.S_Path,
  S_Alias = Path.GetFileName(wrk.S_Path),
  MyColor = new SolidColorBrush(Color.FromArgb((byte)((255) & 0xFF), (byte)((0) & 0xFF), (byte)((0) & 0xFF), (byte)((0) & 0xFF))),
  I_ColorA = wrk.I_ColorA, I_ColorR = wrk.I_ColorR, I_ColorG = wrk.I_ColorG, I_ColorB = wrk.I_ColorB,
  I_TargetDB = wrk.I_TargetDB,
  I_Heart = wrk.I_Heart,
  S_Keyword = wrk.S_Keyword,
  S_RegisterDateTime = wrk.S_RegisterDateTime,
  I_PlaylistsNo = wrk.I_PlaylistsNo,
  I_Order = wrk.I_Order,
  S_PlayDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
  I_PlayCount = wrk.I_PlayCount + 1
 };
 new フォトズテーブル().アイテムの追加(Wtbl);

 // The displayed row gets the same play time and count, so the list agrees with the stored record.
 wrk.S_PlayDateTime = Wtbl.S_PlayDateTime;
 wrk.I_PlayCount = Wtbl.I_PlayCount;
 Wtbl.MyHeart = ハートの絵を返す(Wtbl.I_Heart);
 Application.Current.Properties["再生項目"] = Wtbl;
 Application.Current.Properties["再生指示キック"] = true;

 // The rows published in 要素行 are built with フォトズテーブルの全コピー from each displayed row, in display
 // order. 要素数 holds their count.
 var deep = new ObservableCollection<フォトズテーブル>();
 foreach (フォトズテーブル item in 表示要素)
 {
  フォトズテーブル wrk2 = new フォトズテーブル().フォトズテーブルの全コピー(item);
  deep.Add(wrk2);
 }
 Application.Current.Properties["要素行"] = deep;
 Application.Current.Properties["要素数"] = deep.Count;
 Application.Current.Properties["ビデオ画面に遷移指令"] = true;
}

public void TestListView_PreviewMouseDoubleClick(System.Object sender, System.Windows.Input.MouseButtonEventArgs e)
{
 int index = -1;

 //カーソルが当たっている項目
 try {
  // The row under the pointer is found by hit-testing. If that throws, the current selection is
  // used instead.
  index = GetPhotosCurrentIndex((e1) => e.GetPosition(e1)); 
 } catch
 {
  index = TestListView.SelectedIndex;
 }

 // 選択行 is stored before the check, so a double-click on no row stores -1.
 Application.Current.Properties["選択行"] = index;
 if (index < 0) { return; }
 フォトズテーブル wrk = (フォトズテーブル)表示要素[index];
 // On the playlist tab the record is replaced by delete and add, as in
 // TestListView_PreviewMouseDoubleClickFirst.
 if (TabControlMain.SelectedIndex == 0)//プレイリスタブ
 {
  フォトズテーブル ntab = new フォトズテーブル();
  ntab.アイテムの削除(wrk);

  フォトズテーブル Wtbl = new フォトズテーブル
  {
   S_Path = wrk.S_Path,
   S_Alias = Path.GetFileName(wrk.S_Path),
   MyColor = new SolidColorBrush(Color.FromArgb((byte)((255) & 0xFF), (byte)((0) & 0xFF), (byte)((0) & 0xFF), (byte)((0) & 0xFF))),
   I_ColorA = wrk.I_ColorA, I_ColorR = wrk.I_ColorR, I_ColorG = wrk.I_ColorG, I_ColorB = wrk.I_ColorB,
   I_TargetDB = wrk.I_TargetDB,
   I_Heart = wrk.I_Heart,
   S_Keyword = wrk.S_Keyword,
   S_RegisterDateTime = wrk.S_RegisterDateTime,
   I_PlaylistsNo = wrk.I_PlaylistsNo,
   I_Order = wrk.I_Order,
   S_PlayDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
   I_PlayCount = wrk.I_PlayCount + 1
  };
  new フォトズテーブル().アイテムの追加(Wtbl);

  wrk.S_PlayDateTime = Wtbl.S_PlayDateTime;
  wrk.I_PlayCount = Wtbl.I_PlayCount;
  Wtbl.MyHeart = ハートの絵を返す(Wtbl.I_Heart);
  Application.Current.Properties["再生項目"] = Wtbl;
  Application.Current.Properties["再生指示キック"] = true;
 }
 else if (TabControlMain.SelectedIndex != 0)//エクスプローラーか、SNS送信リストか、検索結果なのか
 {
  // Other tabs copy no color channels and no I_TargetDB, so those fields keep the values of a new
  // フォトズテーブル.
  フォトズテーブル new2tab = new フォトズテーブル
  {
   S_Path = wrk.S_Path,
   S_Alias = Path.GetFileName(wrk.S_Path),
   MyColor = new SolidColorBrush(Color.FromArgb((byte)((255) & 0xFF), (byte)((0) & 0xFF), (byte)((0) & 0xFF), (byte)((0) & 0xFF))),
   I_Heart = wrk.I_Heart,
   S_Keyword = wrk.S_Keyword,
   S_RegisterDateTime = wrk.S_RegisterDateTime,
   I_PlaylistsNo = wrk.I_PlaylistsNo,
   I_Order = wrk.I_Order,
   S_PlayDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
   I_PlayCount = wrk.I_PlayCount + 1
  };
  wrk.S_PlayDateTime = new2tab.S_PlayDateTime;
  wrk.I_PlayCount = new2tab.I_PlayCount;
  new2tab.MyHeart = ハートの絵を返す(new2tab.I_Heart);

  // The record for this path in DB 0 is added when 既に登録されている reports it absent, and updated
  // otherwise.
  if (new フォトズテーブル().既に登録されている(0, wrk.S_Path) == false) {
   new フォトズテーブル().アイテムの追加(new2tab);
  } else {
   new フォトズテーブル().アイテムの更新(0, new2tab);
  }
  Application.Current.Properties["再生項目"] = new2tab;
  Application.Current.Properties["再生指示キック"] = true;
 }

 var deep = new ObservableCollection<フォトズテーブル>();
 foreach (フォトズテーブル item in 表示要素)
 {
  フォトズテーブル wrk2 = new フォトズテーブル().フォトズテーブルの全コピー(item);
  deep.Add(wrk2);
 }
 Application.Current.Properties["要素行"] = deep;
 Application.Current.Properties["要素数"] = deep.Count;

 Application.Current.Properties["ビデオ画面に遷移指令"] = true;
}
#endregion
#region プレイリストの処理
//ビューの作成
private void 全プレイリスト表示(int iTargetDB)
{
 ObservableCollection<プレイリスツテーブル> 新要素プレイリスト = new ObservableCollection<プレイリスツテーブル>();

 // Target 0 merges the playlists of DBs 0, 1 and 2 in that order. Any other value loads only that
 // DB.
 if (iTargetDB == 0)
 {
  var thisDB0 = new プレイリスツテーブル().プレイリストの一覧を得る(0);
  var thisDB1 = new プレイリスツテーブル().プレイリストの一覧を得る(1);
  var thisDB2 = new プレイリスツテーブル().プレイリストの一覧を得る(2);
  foreach (var item in thisDB0) { 新要素プレイリスト.Add(item); }
  foreach (var item in thisDB1) { 新要素プレイリスト.Add(item); }
  foreach (var item in thisDB2) { 新要素プレイリスト.Add(item); }
 }
 else
 {
  var thisDB = new プレイリスツテーブル().プレイリストの一覧を得る(iTargetDB);
  foreach (var item in thisDB) { 新要素プレイリスト.Add(item); }
 }
 // The bound collection is cleared and refilled in place rather than replaced.
 プレイリスツリスト.Clear();
 foreach (var item in 新要素プレイリスト) { プレイリスツリスト.Add(item);}

 // Scrolls to the top only when there is at least one playlist.
 if (TestPlaylists.Items.Count > 0) { TestPlaylists.ScrollIntoView(プレイリスツリスト[0]); }
}
/// <summary>
/// Runs on the list view's dispatcher and awaits its completion. Only a playlist with I_TargetDB 0
/// gets its photos; any other publishes an empty list. The result goes to 要素行 and 要素数, and 表示要素 is
/// left unchanged.
/// </summary>
private async Task 選択プレイリストの表示のための準備(int 選択プレイリスト番号)
{
 ObservableCollection<フォトズテーブル> 新要素行 = new ObservableCollection<フォトズテーブル>();
 await TestListView.Dispatcher.BeginInvoke(new Action(() =>
 {
  新要素行 = new ObservableCollection<フォトズテーブル>();

  // 選択プレイリスト番号 must be a valid index into プレイリスツリスト.
  プレイリスツテーブル WtblP = (プレイリスツテーブル)プレイリスツリスト[選択プレイリスト番号];
        
  if (WtblP.I_TargetDB == 0)
  {
   var photables = new フォトズテーブル();
            
   var thisDB0 = photables.フォトズの一覧を得る(0, WtblP.S_RegisterDateTime);
   foreach (var item in thisDB0)
   {
    新要素行.Add(item);
   }
  }
  Application.Current.Properties["要素行"] = 新要素行;
  Application.Current.Properties["要素数"] = 新要素行.Count;
 }));
}
#endregion
#region 検索のための処理　検索に存在しない要因もここに
private void Btn枠内検索_Click(object sender, RoutedEventArgs e)
 {
  TbcMain.SelectedIndex = 0;
  ムービースライス表示完了 = false;
  検索結果();
 }

 private void 検索結果()
 {
    ObservableCollection<フォトズテーブル> 新要素行 = new ObservableCollection<フォトズテーブル>();

    // Rows come from all表示要素 and match by an ordinal, case-sensitive substring test on S_Alias. An
    // empty search text matches every row.
    foreach (var item in all表示要素)
    {
      //パスの途中まで打ち込んでも反応するようにするには正規表現や、
      //部分一致できる検索式の組み込みが必要
      if (item.S_Alias.Contains(Txb検索.Text))
      {
        新要素行.Add(item);
      }
    }
        
     // 表示要素 is cleared and refilled item by item, so the bound view updates in place.
     表示要素.Clear();
     foreach (フォトズテーブル item in 新要素行)
     {
      DoEvents();
      表示要素.Add(item); //ビューをアップデートするタイミング
     }
     Application.Current.Properties["要素行"] = 新要素行;
     Application.Current.Properties["要素数"] = 新要素行.Count;
 }
    private void Txb検索_GotFocus(object sender, RoutedEventArgs e)
    {
        // SelectAll is queued on the dispatcher so it runs after the focus change has been
        // handled.
        this.Dispatcher.InvokeAsync(new Action(() =>
        {
            Task.Delay(0);
            ((TextBox)sender).SelectAll();
        }));
    }
    #endregion
#region 表示リスト基本操作したときのための処理
private void TestListView_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
{

if (Application.Current == null) { return; }
// A drag starts only on the playlist tab, matching the check in the drop handler.
if (((bool)Application.Current.Properties["プレイリストタブが選択されているか"]) == false) { return; }

 // This is the source row that TestListView_Drop moves. It stays -1 when the press is not over a
 // row.
 フォトズ選択インデックス = GetPhotosCurrentIndex((e1) => e.GetPosition(e1));
 if (フォトズ選択インデックス < 0) { return; }
 フォトズテーブル Wtbl = (フォトズテーブル)表示要素[フォトズ選択インデックス];

 try 
 {
  if (Wtbl == null) { return; }

  //ドラッグアンドドロップスタート
  var rv = System.Windows.DragDrop.DoDragDrop(TestPlaylists, Wtbl, System.Windows.DragDropEffects.Move);
  // DoDragDrop returns once the drop ends. If the drop was accepted with any effect, the dragged
  // row is selected again.
  if (rv != System.Windows.DragDropEffects.None) { TestListView.SelectedItem=Wtbl;}
 }
 catch { }
}

private int GetPhotosCurrentIndex(GetPosition pos)
{
 // Scans the rows in order and returns the first whose bounds contain the position, or -1 if none
 // does.
 int index = -1;
 for (int i = 0; i < 表示要素.Count; i++)
 {
  var item = GetPhotosItem(i);
  // A row without a generated container gives null and does not match.
  if (GetMouseTarget(item, pos))
  {
   index = i;
   break;
  }
 }
 return index;
}

/// <summary>
/// Same scan as GetPhotosCurrentIndex, over スライス要素 and the DG1 rows.
/// </summary>
private int GetPhotosCurrentIndexDG(GetPosition pos)
{
 int index = -1;
 for (int i = 0; i < スライス要素.Count; i++)
 {
  var item = GetPhotosItemDG(i);
  if (GetMouseTargetDG(item, pos))
  {
   index = i;
   break;
  }
 }
 return index;
}

private System.Windows.Controls.ListViewItem GetPhotosItem(int index)
{
 // Until the generator has built its containers no row can be found, so every lookup returns null.
 if (TestListView.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
 {
  return null;
 }

 return TestListView.ItemContainerGenerator.ContainerFromIndex(index) as System.Windows.Controls.ListViewItem;
}

private System.Windows.Controls.DataGridRow GetPhotosItemDG(int index)
{
 if (DG1.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
 {
  return null;
 }

 return DG1.ItemContainerGenerator.ContainerFromIndex(index) as System.Windows.Controls.DataGridRow;
}

private bool GetMouseTarget(System.Windows.Media.Visual theTarget, GetPosition position)
{
 // Only an exact ListViewItem is tested. The position is taken relative to the row and compared
 // with the row's own descendant bounds.
 if (theTarget == null || theTarget.GetType() != typeof(System.Windows.Controls.ListViewItem))
 {
  return false;
 }

 Rect posBounds = System.Windows.Media.VisualTreeHelper.GetDescendantBounds(theTarget);
 System.Windows.Point mousePos = position((System.Windows.IInputElement)theTarget);
 return posBounds.Contains(mousePos);
}

private bool GetMouseTargetDG(System.Windows.Media.Visual theTarget, GetPosition position)
{
 // Same test as GetMouseTarget, for exact DataGridRow instances of DG1.
 if (theTarget == null || theTarget.GetType() != typeof(System.Windows.Controls.DataGridRow))
 {
  return false;
 }

 Rect posBounds = System.Windows.Media.VisualTreeHelper.GetDescendantBounds(theTarget);
 System.Windows.Point mousePos = position((System.Windows.IInputElement)theTarget);
 return posBounds.Contains(mousePos);
}
#endregion
#region 右クリックメニューに 図形を入れる処理
 private System.Windows.Controls.Image アイコン(string fileName)
 {
  // バインドするイメージ画像の指定
  string _strImagePath = "pack://application:,,,/Images/" + fileName;
  // fileName must name an image under Images in the application's resources, reached through the
  // pack URI.
  System.Windows.Controls.Image img = new System.Windows.Controls.Image();
  BitmapImage bi = new BitmapImage();
  bi.BeginInit();
  bi.UriSource = new Uri(_strImagePath);
  bi.EndInit();

  // バインドする
  img.Source = bi;
        
  // 画像の最大の描画サイズを指定します。
  img.MaxWidth = 25;

  return img;
 }
 private MenuItem メニュー(string header, string iconFileName)
{
 
 // Builds a menu entry with the given header and an icon from アイコン.
 var wrk = new MenuItem();

 wrk.Header = header;
        
 wrk.Icon = アイコン(iconFileName);

 return wrk;
}
#endregion
  }
}
