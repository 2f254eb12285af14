/*
 * Works out how large each decoded video tile should be, which decoder type code to use, and how
 * many decode buffers and how much receive wait time to apply. The inputs are the screen-split
 * count, the layout, the split shape, the dot-by-dot flag and the image format. Each public width
 * or height getter runs the whole private size calculation and keeps one of its two out values,
 * logging the value it returns; the buffer-count and wait-time getters share one private routine
 * in the same way. GetDecSize reads the decode mode from the registry wrapper and routes to one of
 * four table methods: a hard-coded table when dot-by-dot is off, or one of three
 * ConstantManager-keyed tables whose integer result is mapped back to a width and height pair. The
 * decoder-type methods combine registry settings with DecoderTypeManager or H265DecoderTypeManager
 * data, and the two probe methods ask a fresh WebMediaActiveX instance. The class keeps no mutable
 * state, so calls can come in any order.
 */
using System;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Fw;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.RegistryRemoteObject;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// デコードサイズ計算クラス
    /// </summary>
    public static class DecodeSizeCalculation
    {
        /// <summary>
        /// デコーダ処理対象サイズ
        /// </summary>
        private const int DEC_BUF = 2;                  //デコーダ処理対象サイズ


        #region パブリック、プロテクトメソッド

        /// <summary>
        /// デコード横幅サイズ取得
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="dotBydot">ＤＯＴバイＤＯＴかどうか？</param>
        /// <param name="layoutType">表示方式</param>
        /// <param name="aspectType">画面分割形状</param>
        /// <returns>デコード横幅サイズ</returns>
        /// <exception cref="System.ArgumentException">画数0</exception>
        public static int GetDecWidth(int screenNumber, DotByDot dotBydot, AreaLayoutType layoutType,AreaQuoridorType aspectType)
        {
            // Both dimensions are always computed together by GetDecSize, but only width is
            // returned and height is dropped. A caller that needs both must call this method and
            // GetDecHeight, which repeats every registry and ConstantManager read.
            int width;
            int height;
            // No image format is passed, so GetDecSize uses its H264 default. That means it reads
            // the DecodeMode registry value and never reaches the H265 dot-by-dot table. A
            // screenNumber of 0 throws ArgumentException inside GetDecSize before the log line
            // below runs.
            GetDecSize(screenNumber, dotBydot, layoutType, aspectType,out width, out height);

            // ログ出力
            APLog.Print("Common", APLog.LogLevel.Information,
                        "DecodeSizeCalculation.GetDecWidth() DecWidth=" + width.ToString());

            // The result can be 0 when a dot-by-dot table has no match or holds a size value it
            // does not recognise. Callers should treat 0 as "no usable size" and not as a real
            // width.
            return width;
        }

        /// <summary>
        /// デコード縦幅サイズ取得
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="dotBydot">ＤＯＴバイＤＯＴかどうか？</param>
        /// <param name="layoutType">表示方式</param>
        /// <param name="aspectType">画面分割形状</param>
        /// <returns>デコード縦幅サイズ</returns>
        /// <exception cref="System.ArgumentException">画数0</exception>
        public static int GetDecHeight(int screenNumber, DotByDot dotBydot,AreaLayoutType layoutType, AreaQuoridorType aspectType)
        {
            // Mirrors GetDecWidth: the full width and height pair is computed, and only height is
            // kept.
            int width;
            int height;
            // The H264 default applies here as in the width overload, so the two parameterless
            // overloads always give a matching pair for the same inputs.
            GetDecSize(screenNumber, dotBydot, layoutType, aspectType, out width, out height);

            // ログ出力
            APLog.Print("Common", APLog.LogLevel.Information,
                        "DecodeSizeCalculation.GetDecHeight() DecHeight=" + height.ToString());

            // Like the width getter, this can return 0 from the dot-by-dot tables. The normal
            // table never returns 0; its smallest value is 320.
            return height;
        }

        /// <summary>
        /// デコード横幅サイズ取得
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="dotBydot">ＤＯＴバイＤＯＴかどうか？</param>
        /// <param name="layoutType">表示方式</param>
        /// <param name="aspectType">画面分割形状</param>
        /// <param name="imageFormat">画像フォーマット</param>
        /// <returns>デコード横幅サイズ</returns>
        /// <exception cref="System.ArgumentException">画数0</exception>
        public static int GetDecWidth(int screenNumber, DotByDot dotBydot, AreaLayoutType layoutType, AreaQuoridorType aspectType, ImageFormat imageFormat)
        {
            // This overload forwards imageFormat to GetDecSize. With H265, the decode mode is read
            // from the H265DecodeMode registry value, and the H265-prefixed table is used when the
            // 4K conditions fail.
            int width;
            int height;
            // Passing ImageFormat.H264 here gives the same result as the four-argument overload,
            // because that is the default GetDecSize uses.
            GetDecSize(screenNumber, dotBydot, layoutType, aspectType, out width, out height,imageFormat);

            // ログ出力
            APLog.Print("Common", APLog.LogLevel.Information,
                        "DecodeSizeCalculation.GetDecWidth() DecWidth=" + width.ToString());

            // The log message is the same as in the four-argument overload, so the log does not
            // show which format produced the value.
            return width;
        }

        /// <summary>
        /// デコード縦幅サイズ取得
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="dotBydot">ＤＯＴバイＤＯＴかどうか？</param>
        /// <param name="layoutType">表示方式</param>
        /// <param name="aspectType">画面分割形状</param>
        /// <param name="imageFormat">画像フォーマット</param>
        /// <returns>デコード縦幅サイズ</returns>
        /// <exception cref="System.ArgumentException">画数0</exception>
        public static int GetDecHeight(int screenNumber, DotByDot dotBydot, AreaLayoutType layoutType, AreaQuoridorType aspectType, ImageFormat imageFormat)
        {
            // Height counterpart of the format-aware width overload. Pair it with that overload,
            // using the same imageFormat, to get a consistent width and height.
            int width;
            int height;
            // For H265 with dot-by-dot on and the 4K conditions failing, the height comes from the
            // H265 table's second stage. That stage can return 0 for some split shapes that the
            // H264 table would size.
            GetDecSize(screenNumber, dotBydot, layoutType, aspectType, out width, out height, imageFormat);

            // ログ出力
            APLog.Print("Common", APLog.LogLevel.Information,
                        "DecodeSizeCalculation.GetDecHeight() DecHeight=" + height.ToString());

            // Returns the height half of the pair. The width half is thrown away, just as height
            // is in the width overloads.
            return height;
        }

        /// <summary>
        /// H264デコーダタイプ取得
        /// </summary>
        /// <param name="dispCatalogName">表示カメラのカタログ名</param>
        /// <param name="screenNum">映像画数</param>
        /// <param name="layoutType">表示方式</param>
        /// <param name="baseCatalogName">ベースカメラのカタログ名</param>
        /// <returns>H264デコーダタイプ</returns>
        public static int GetH264DecoderType(string dispCatalogName,int screenNum,AreaLayoutType layoutType, string baseCatalogName = null)
        {

            //Mpeg間引き制御前提
            int decoderType = 1;
            // decoderType stays at its start value 1 unless the registry DecodeMode equals
            // QuickSyncVideo. In every other mode the managers are not consulted and 1 is
            // returned.
            if (RegistryRemoteObjectWrapper.GetIntRegistry("ASM300_Setting", "DecodeMode") == (int)RegistryRemoteObjectWrapper.DecodeMode.QuickSyncVideo)
            {
                //UE拡張ファイルによって処理が異なる
                int defaultQSVUsed = DecoderTypeManager.Instance.DefaultDecorder;

                //適用区分＝「カタログ指定」
                if (DecoderTypeManager.Instance.DefaultRange == 0)
                {
                    //カタログ指定機種一覧に応じて初期値を変更
                    foreach (DecoderInfomation info in DecoderTypeManager.Instance.DecoderInfoList)
                    {
                        // Matching uses string.Contains, so an entry matches whenever its
                        // DispCatalog text appears anywhere inside the name. For example, an entry
                        // "AB12" matches the name "AB12-X". A null display or base name simply
                        // counts as no match.
                        bool isDispModel = dispCatalogName != null &&
                            dispCatalogName.Contains(info.DispCatalog);
                        bool isBaseModel = baseCatalogName != null &&
                            baseCatalogName.Contains(info.DispCatalog);
                        // Either the display camera or the base camera matching is enough. The
                        // break means the first matching entry in DecoderInfoList order wins, so
                        // list order matters when names overlap.
                        if (isDispModel || isBaseModel)
                        {
                            defaultQSVUsed = info.DecodeType;
                            break;
                        }
                    }
                }

                // Only a manager value of exactly 1 selects decoderType 3. Any other value,
                // including 0 or an unexpected number, selects 1. So this method only ever returns
                // 1 or 3.
                if (defaultQSVUsed == 1)
                {
                    // Value 3 is the decoder type that GetDecodeBufferCountAndReceiveWaitTime
                    // checks to pick its QSV-specific buffer key.
                    decoderType = 3;
                }
                else
                {
                    decoderType = 1;
                }
            }

            // Example: with DecodeMode set to QuickSyncVideo, DefaultRange 0 and a matching entry
            // whose DecodeType is 1, the result is 3. The same setup with DefaultRange 1 and
            // DefaultDecorder 0 gives 1.
            return decoderType;
        }

        /// <summary>
        /// H265のデコーダタイプを返します
        /// </summary>
        /// <param name="dispCatalogName">表示カメラのカタログ名</param>
        /// <param name="baseCatalogName">ベースカメラのカタログ名</param>
        /// <returns>H265デコーダタイプ</returns>
        public static int GetH265DecoderType(string dispCatalogName, string baseCatalogName = null)
        {
            // 3 is returned in every case except the one where all the conditions below hold.
            int codecType = 3;

            // The H265DecodeMode registry value is checked here, not DecodeMode, so H264 and H265
            // decoding can be set up separately.
            if (RegistryRemoteObjectWrapper.GetIntRegistry("ASM300_Setting", "H265DecodeMode") == (int)RegistryRemoteObjectWrapper.DecodeMode.QuickSyncVideo)
            {
                // 下位スペックでは、パフォーマンス的に厳しい為H265のハードウェアデコードを行わない
                if (dispCatalogName == null || !H265DecoderTypeManager.Instance.ContainsNotSuppportedH265HardwareDecode(dispCatalogName))
                {
                    // A null name counts as allowed. Hardware decoding is refused if either the
                    // display or the base catalog name is in the manager's not-supported list.
                    // Both checks must pass to reach 21.
                    if (baseCatalogName == null || !H265DecoderTypeManager.Instance.ContainsNotSuppportedH265HardwareDecode(baseCatalogName))
                    {
                        // Example: with the mode set to QuickSyncVideo, a display name not in the
                        // list and a null base name, the result is 21. If the display name is
                        // listed, the result stays 3.
                        codecType = 21;
                    }
                }
            }

            // Only the two values 3 and 21 can come out of this method.
            return codecType;
        }


        /// <summary>
        /// デコードバッファ数取得
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="mpeg4FluctionCtrl">Mpeg間引き制御</param>
        /// <param name="h264DecoderType">H264デコーダタイプ</param>
        /// <param name="internetModeSetting">インターネットモード設定</param>
        /// <returns>デコードバッファ数</returns>
        public static int GetDecodeBufferCount(int screenNumber, int mpeg4FluctionCtrl, int h264DecoderType, bool internetModeSetting)
        {
            // Both locals start at 0, but the private routine assigns both on every path, so these
            // starting values never reach the caller.
            int wkDecodeBufferCount = 0;
            int wkReceiveWaitTime = 0;
            // No image format is passed, so the H264 default applies. The H265 buffer key can only
            // be chosen through the overload that takes imageFormat.
            GetDecodeBufferCountAndReceiveWaitTime(screenNumber, mpeg4FluctionCtrl, h264DecoderType, internetModeSetting, ref wkDecodeBufferCount, ref wkReceiveWaitTime);
            // Only the buffer count is returned; the wait time computed alongside it is dropped.
            return wkDecodeBufferCount;
        }

        /// <summary>
        /// 受信待ち時間取得
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="mpeg4FluctionCtrl">Mpeg間引き制御</param>
        /// <param name="h264DecoderType">H264デコーダタイプ</param>
        /// <param name="internetModeSetting">インターネットモード設定</param>
        /// <returns>受信待ち時間</returns>
        public static int GetReceiveWaitTime(int screenNumber, int mpeg4FluctionCtrl, int h264DecoderType, bool internetModeSetting)
        {
            // Same shared computation as GetDecodeBufferCount, but this one keeps the wait time.
            int wkDecodeBufferCount = 0;
            int wkReceiveWaitTime = 0;
            GetDecodeBufferCountAndReceiveWaitTime(screenNumber, mpeg4FluctionCtrl, h264DecoderType, internetModeSetting, ref wkDecodeBufferCount, ref wkReceiveWaitTime);
            // The result is non-zero only when the split count is within DisplayMode16, thinning
            // control is FluctionAfterFewSeconds and internet mode is on.
            return wkReceiveWaitTime;
        }

        /// <summary>
        /// デコードバッファ数取得
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="mpeg4FluctionCtrl">Mpeg間引き制御</param>
        /// <param name="h264DecoderType">H264デコーダタイプ</param>
        /// <param name="internetModeSetting">インターネットモード設定</param>
        /// <param name="imageFormat">画像フォーマット</param>
        /// <returns>デコードバッファ数</returns>
        public static int GetDecodeBufferCount(int screenNumber, int mpeg4FluctionCtrl, int h264DecoderType, bool internetModeSetting, ImageFormat imageFormat)
        {
            // This overload forwards imageFormat. It only matters when h264DecoderType is not 3,
            // because the QSV key is checked before the H265 key.
            int wkDecodeBufferCount = 0;
            int wkReceiveWaitTime = 0;
            GetDecodeBufferCountAndReceiveWaitTime(screenNumber, mpeg4FluctionCtrl, h264DecoderType, internetModeSetting, ref wkDecodeBufferCount, ref wkReceiveWaitTime, imageFormat);
            // Example: screenNumber 4, FluctionAfterFewSeconds, h264DecoderType 1 and H265 read
            // the key "MPEG4FluctionBufferForH265_4".
            return wkDecodeBufferCount;
        }

        /// <summary>
        /// 受信待ち時間取得
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="mpeg4FluctionCtrl">Mpeg間引き制御</param>
        /// <param name="h264DecoderType">H264デコーダタイプ</param>
        /// <param name="internetModeSetting">インターネットモード設定</param>
        /// <param name="imageFormat">画像フォーマット</param>
        /// <returns>受信待ち時間</returns>
        public static int GetReceiveWaitTime(int screenNumber, int mpeg4FluctionCtrl, int h264DecoderType, bool internetModeSetting, ImageFormat imageFormat)
        {
            // Wait-time counterpart of the format-aware buffer-count overload. The wait time does
            // not depend on imageFormat, so this gives the same value as the four-argument
            // version.
            int wkDecodeBufferCount = 0;
            int wkReceiveWaitTime = 0;
            GetDecodeBufferCountAndReceiveWaitTime(screenNumber, mpeg4FluctionCtrl, h264DecoderType, internetModeSetting, ref wkDecodeBufferCount, ref wkReceiveWaitTime, imageFormat);
            // Returns the wait time from the shared routine and drops the buffer count.
            return wkReceiveWaitTime;
        }

        /// <summary>
        /// QSV用APIでデコードが可能かどうかを判定する
        /// </summary>
        /// <returns>true：QSV可  false：QVS不可</returns>
        public static bool CheckUseActiveXApiEnableQsv()
        {
            // A new WebMediaActiveX instance is created on every call, so the answer is freshly
            // queried each time and never cached here.
            WebMediaActiveX ax = new WebMediaActiveX();
            // Only a return value of 0 counts as success. Every other code, whatever its meaning,
            // is reported as false.
            if (ax.QueryFunction((int)QueryFunction.GecIsEnabledHardwareRendering) == 0)
            {
                //「0=QQvSQueryOK」が返却
                return true;
            }
            else
            {
                // Any non-zero result from QueryFunction ends up here.
                return false;
            }
        }

        /// <summary>
        /// QSVのH265デコードが可能か判定し結果を返す
        /// </summary>
        /// <returns> true：QSV可  false：QVS不可</returns>
        public static bool CheckUseActiveXApiEnableH265Dxva()
        {
            // The probe passes the same QueryFunction code as the QSV check, but sends it through
            // QueryDXVAFunction instead of QueryFunction.
            WebMediaActiveX ax = new WebMediaActiveX();
            int ret = ax.QueryDXVAFunction((int)QueryFunction.GecIsEnabledHardwareRendering);

            // The raw return code is logged at Debug level before it is reduced to a bool, so the
            // log keeps failure codes that the return value loses.
            APLog.Print("Common", APLog.LogLevel.Debug,
                        "DecodeSizeCalculation.CheckUseActiveXApiEnableH265Dxva() QueryDXVAFunction=" + ret.ToString());

            // As in the QSV probe, only 0 maps to true.
            if (ret == 0)
            {
                return true;
            }
            else
            {
                // Reached for every non-zero code that was logged above.
                return false;
            }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// デコードサイズを計算します
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="dotBydot">ＤＯＴバイＤＯＴかどうか？</param>
        /// <param name="layoutType">表示方式</param>
        /// <param name="aspectType">画面分割形状</param>
        /// <param name="width">デコードサイズ幅</param>
        /// <param name="height">デコードサイズ縦</param>
        /// <param name="imageFormat">画像フォーマット</param>
        /// <exception cref="System.ArgumentException">画数0</exception>
        private static void GetDecSize(int screenNumber, DotByDot dotBydot, AreaLayoutType layoutType, AreaQuoridorType aspectType, out int width, out int height, ImageFormat imageFormat = ImageFormat.H264)
        {
            // Only zero is rejected. Negative or unlisted split counts go on to the table methods,
            // where the default cases log them and return 320x320 in the normal table or 0x0 in
            // the dot-by-dot tables.
            if (screenNumber == 0)
            {
                // ログ出力
                APLog.Print("Common", APLog.LogLevel.Information,
                            "DecodeSizeCalculation.GetDecSize() ScreenNumberError");
                // The exception is thrown after logging. The public getters do not catch it, so it
                // reaches their callers.
                throw new ArgumentException("画数0のためエラー");
            }

            //Excel表からそのまま持ってきます
            int decMode = 0;
            // H265 reads its own decode-mode registry value. Every other format value, including
            // H264, reads DecodeMode.
            if (imageFormat == ImageFormat.H265)
            {
                // decMode then drives the 4K test below and, for the normal table, the choice
                // between the 2992 and 4000 square sizes.
                decMode = RegistryRemoteObjectWrapper.GetIntRegistry("ASM300_Setting", "H265DecodeMode");
            }
            else
            {
                decMode = RegistryRemoteObjectWrapper.GetIntRegistry("ASM300_Setting", "DecodeMode");
            }

            // The order of checks matters. DotByDot.Off always uses the normal table, whatever the
            // format. The 4K table is tried next for any format. The format only decides between
            // the H264 and H265 tables once the 4K conditions have failed.
            if (dotBydot == DotByDot.Off)
            {
                GetDecSizeForNormal(screenNumber, layoutType, aspectType, decMode, out width, out height);
            }
            else if ((decMode == (int)RegistryRemoteObjectWrapper.DecodeMode.QuickSyncVideo) &&
                ConstantManager.Instance.CheckOSVersion(ConstantManager.Instance.GetAsString("QSVEnableVersion")) >= 1 &&
                System.Environment.Is64BitOperatingSystem &&
                ConstantManager.Instance.CheckTotalVisibleMemorySize(ConstantManager.Instance.GetAsString("EnhancedModeEnableMemory")) >= 1)
            {
                // This branch needs all four conditions: decode mode is QuickSyncVideo, the OS
                // version check is at least 1, the OS is 64-bit, and the memory check against
                // EnhancedModeEnableMemory is at least 1.
                GetDecSizeFor4kDotByDot(screenNumber, layoutType, aspectType, out width, out height);
            }
            else if (imageFormat == ImageFormat.H264)
            {
                // Reached with dot-by-dot on, the 4K conditions failed and the format exactly
                // H264.
                GetDecSizeForDotByDot(screenNumber, layoutType, aspectType, out width, out height);
            }
            else
            {
                // Reached for H265 and for any other format value once the 4K conditions have
                // failed.
                GetDecSizeForDotByDotH265(screenNumber, layoutType, aspectType, out width, out height);
            }
        }

        /// <summary>
        /// デコードサイズを計算します（通常の場合）
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="layoutType">表示方式</param>
        /// <param name="aspectType">画面分割形状</param>
        /// <param name="decMode">AVCエンジン設定</param>
        /// <param name="width">デコードサイズ幅</param>
        /// <param name="height">デコードサイズ縦</param>
        private static void GetDecSizeForNormal(int screenNumber, AreaLayoutType layoutType, AreaQuoridorType aspectType,
            int decMode, out int width, out int height)
        {
            // The int is cast to AreaScreenNumber, and any value without a case label falls to the
            // default branch. Every size here is a fixed literal. decMode is only consulted for
            // DisplayMode01 and the corridor variant of DisplayMode03.
            switch ((AreaScreenNumber)screenNumber)
            {
                case AreaScreenNumber.DisplayMode01:                        //Windows画数1:1画面
                    #region
                    // The base single-screen size is 2992x2992. It is raised to 4000x4000 when the
                    // same four-part test used in GetDecSize passes, so the outcome depends on the
                    // OS, its bitness and memory as well as on decMode.
                    width = 2992;
                    height = 2992;
                    if ((decMode == (int)RegistryRemoteObjectWrapper.DecodeMode.QuickSyncVideo) && ConstantManager.Instance.CheckOSVersion(ConstantManager.Instance.GetAsString("QSVEnableVersion")) >= 1 && System.Environment.Is64BitOperatingSystem && ConstantManager.Instance.CheckTotalVisibleMemorySize(ConstantManager.Instance.GetAsString("EnhancedModeEnableMemory")) >= 1)
                    {
                        // Example: with decMode QuickSyncVideo on a 64-bit OS where both
                        // ConstantManager checks return at least 1, the result is 4000x4000. If
                        // any one check fails, 2992x2992 stays.
                        width = 4000;
                        height = 4000;
                    }

                    break;
                #endregion
                // DisplayMode02 ignores both layout and shape and always gives 1920x1280.
                case AreaScreenNumber.DisplayMode02:                        //Jpeg画数
                    #region
                    //Jpeg　2画面と同じ
                    width = 1920;
                    height = 1280;
                    break;
                #endregion
                case AreaScreenNumber.DisplayMode04:                        //蓋蓋画数　
                    #region
                    // For DisplayMode04 only the shape matters. V2H2 gets the smaller 1280x960,
                    // and every other shape gets 1920x1280.
                    if (aspectType != AreaQuoridorType.V2H2)
                    {

                        width = 1920;
                        height = 1280;

                    }
                    else
                    {
                        width = 1280;
                        height = 960;
                    }

                    break;
                #endregion
                // DisplayMode06, 09 and 16 share one 1280x960 size through stacked case labels.
                case AreaScreenNumber.DisplayMode06:            // 6画面
                case AreaScreenNumber.DisplayMode09:            // 9画面
                case AreaScreenNumber.DisplayMode16:            // 16画面
                    #region
                    width = 1280;
                    height = 960;
                    break;
                #endregion
                // The four largest split counts share the smallest size, 320x320.
                case AreaScreenNumber.DisplayMode25:            // 25画面
                case AreaScreenNumber.DisplayMode36:            // 36画面
                case AreaScreenNumber.DisplayMode49:            // 49画面
                case AreaScreenNumber.DisplayMode64:            // 64画面
                    #region
                    width = 320;
                    height = 320;
                    break;
                #endregion
                // For DisplayMode03, only the AreaQuoridorType layout with a non-V2H2 shape gets a
                // large square size. Conventional layouts, any other layout, and V2H2 all get
                // 1280x960.
                case AreaScreenNumber.DisplayMode03:    //３画面
                    #region
                    if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            if (aspectType == AreaQuoridorType.V2H2)
                            {
                                width = 1280;
                                height = 960;
                            }
                            else
                            {
                                width = 2992;
                                height = 2992;
                                // This is the same four-part test as the single-screen case, so in
                                // this layout one tile of a three-way split can be decoded at
                                // 4000x4000.
                                if (decMode == (int)RegistryRemoteObjectWrapper.DecodeMode.QuickSyncVideo && ConstantManager.Instance.CheckOSVersion(ConstantManager.Instance.GetAsString("QSVEnableVersion")) >= 1 && System.Environment.Is64BitOperatingSystem && ConstantManager.Instance.CheckTotalVisibleMemorySize(ConstantManager.Instance.GetAsString("EnhancedModeEnableMemory")) >= 1)
                                {
                                    width = 4000;
                                    height = 4000;
                                }
                            }
                        }
                        else
                        {
                            width = 1280;
                            height = 960;
                        }
                    }
                    else
                    {
                        width = 1280;
                        height = 960;
                    }

                    break;
                #endregion
                case AreaScreenNumber.DisplayMode05:                        //５画面
                    #region
                    width = 1280;
                    height = 960;
                    break;
                #endregion
                case AreaScreenNumber.DisplayMode07:                        //７画面
                    #region
                    // DisplayMode07 has the same branching as DisplayMode03, but its large size is
                    // 1920x1280 and it never reads decMode.
                    if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            if (aspectType == AreaQuoridorType.V2H2)
                            {
                                width = 1280;
                                height = 960;
                            }
                            else
                            {
                                width = 1920;
                                height = 1280;
                            }
                        }
                        else
                        {
                            width = 1280;
                            height = 960;
                        }
                    }
                    else
                    {
                        width = 1280;
                        height = 960;
                    }

                    break;
                #endregion
                case AreaScreenNumber.DisplayMode10:                        //１０画面
                    #region
                    // DisplayMode10 ignores the shape. Only the AreaQuoridorType layout gets
                    // 1920x1280; conventional and other layouts get 1280x960.
                    if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            width = 1920;
                            height = 1280;
                        }
                        else
                        {
                            width = 1280;
                            height = 960;
                        }
                    }
                    else
                    {
                        width = 1280;
                        height = 960;
                    }

                    break;
                #endregion
                case AreaScreenNumber.DisplayMode13:                        //１３画面
                    #region
                    // DisplayMode13 follows exactly the same rules as DisplayMode10.
                    if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            width = 1920;
                            height = 1280;
                        }
                        else
                        {
                            width = 1280;
                            height = 960;
                        }
                    }
                    else
                    {
                        width = 1280;
                        height = 960;
                    }

                    break;
                #endregion
                // An unknown split count is logged and given 320x320 rather than an error, so
                // callers get a usable but small size.
                default:                        //画数範囲外
                    #region
                    //エラーログ
                    APLog.Print("Common", APLog.LogLevel.Information,
                                "DecodeSizeCalculation.GetDecSizeForNormal() ★画数範囲外 ScreenNumber=" + screenNumber.ToString());
                    width = 320;
                    height = 320;
                    break;
                #endregion
            }
        }

        /// <summary>
        /// デコードサイズを計算します（ＤＯＴバイＤＯＴの場合）
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="layoutType">表示方式</param>
        /// <param name="quoridorType">廊下方式</param>
        /// <param name="width">デコードサイズ幅</param>
        /// <param name="height">デコードサイズ縦</param>
        private static void GetDecSizeForDotByDot(int screenNumber, AreaLayoutType layoutType, AreaQuoridorType quoridorType, out int width, out int height)
        {

            // Works in two stages. First it picks a ConstantManager key from the split count,
            // shape and layout. Then it maps the integer read from that key to a width and height,
            // where V2H2 changes the pair for the 1920 and 1280 values. decSize stays 0 only
            // through the default case.
            int decSize = 0;
            switch ((AreaScreenNumber)screenNumber)
            {
                case AreaScreenNumber.DisplayMode01:
                    decSize = ConstantManager.Instance.GetAsInt("DotByDot_1");
                    break;
                case AreaScreenNumber.DisplayMode02:
                    // For DisplayMode02, V2H2 reads the "v" key and every other shape reads the
                    // "h" key. Layout is not used here.
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("DotByDot_2v");
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("DotByDot_2h");
                    }
                    break;
                case AreaScreenNumber.DisplayMode04:
                    // DisplayMode04 and DisplayMode05 also split only on V2H2. DisplayMode04's
                    // non-V2H2 key has no shape suffix.
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("DotByDot_4v");
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("DotByDot_4");
                    }
                    break;
                case AreaScreenNumber.DisplayMode05:
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("DotByDot_5v");
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("DotByDot_5h");
                    }
                    break;
                case AreaScreenNumber.DisplayMode06:
                    // DisplayMode06 tells apart three cases: V2H2, V2H1, and every other shape,
                    // which uses the unsuffixed key.
                    switch (quoridorType)
                    {
                        case AreaQuoridorType.V2H2:
                            decSize = ConstantManager.Instance.GetAsInt("DotByDot_6v");
                            break;
                        case AreaQuoridorType.V2H1:
                            decSize = ConstantManager.Instance.GetAsInt("DotByDot_6h");
                            break;
                        default:
                            decSize = ConstantManager.Instance.GetAsInt("DotByDot_6");
                            break;
                    }
                    break;
                case AreaScreenNumber.DisplayMode09:
                    // From 9 up to 64 screens there is one key per split count, and neither shape
                    // nor layout has any effect.
                    decSize = ConstantManager.Instance.GetAsInt("DotByDot_9");
                    break;
                case AreaScreenNumber.DisplayMode16:
                    decSize = ConstantManager.Instance.GetAsInt("DotByDot_16");
                    break;
                case AreaScreenNumber.DisplayMode25:
                    decSize = ConstantManager.Instance.GetAsInt("DotByDot_25");
                    break;
                case AreaScreenNumber.DisplayMode36:
                    decSize = ConstantManager.Instance.GetAsInt("DotByDot_36");
                    break;
                case AreaScreenNumber.DisplayMode49:
                    decSize = ConstantManager.Instance.GetAsInt("DotByDot_49");
                    break;
                case AreaScreenNumber.DisplayMode64:
                    decSize = ConstantManager.Instance.GetAsInt("DotByDot_64");
                    break;
                case AreaScreenNumber.DisplayMode03:
                    // For DisplayMode03, a V2H2 shape is checked before layout and wins over it.
                    // Otherwise the AreaQuoridorType layout reads the "l" key, and the
                    // conventional and every other layout read the "s" key.
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("DotByDot_3v");
                    }
                    else if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            decSize = ConstantManager.Instance.GetAsInt("DotByDot_3l");
                        }
                        else
                        {
                            decSize = ConstantManager.Instance.GetAsInt("DotByDot_3s");
                        }
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("DotByDot_3s");
                    }
                    break;
                case AreaScreenNumber.DisplayMode07:
                    // For DisplayMode07, V2H2 and V2H1 pick their keys whatever the layout. Only
                    // the other shapes fall through to the layout-based "l" or "s" choice.
                    switch (quoridorType)
                    {
                        case AreaQuoridorType.V2H2:
                            decSize = ConstantManager.Instance.GetAsInt("DotByDot_7v");
                            break;
                        case AreaQuoridorType.V2H1:
                            decSize = ConstantManager.Instance.GetAsInt("DotByDot_7h");
                            break;
                        default:
                            if (layoutType != AreaLayoutType.AreaConventionType)
                            {
                                if (layoutType == AreaLayoutType.AreaQuoridorType)
                                {
                                    decSize = ConstantManager.Instance.GetAsInt("DotByDot_7l");
                                }
                                else
                                {
                                    decSize = ConstantManager.Instance.GetAsInt("DotByDot_7s");
                                }
                            }
                            else
                            {
                                decSize = ConstantManager.Instance.GetAsInt("DotByDot_7s");
                            }
                            break;
                    }
                    break;
                case AreaScreenNumber.DisplayMode10:
                    // DisplayMode10 and DisplayMode13 choose only between the "l" and "s" keys by
                    // layout, and never look at the shape.
                    if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            decSize = ConstantManager.Instance.GetAsInt("DotByDot_10l");
                        }
                        else
                        {
                            decSize = ConstantManager.Instance.GetAsInt("DotByDot_10s");
                        }
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("DotByDot_10s");
                    }
                    break;
                case AreaScreenNumber.DisplayMode13:
                    if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            decSize = ConstantManager.Instance.GetAsInt("DotByDot_13l");
                        }
                        else
                        {
                            decSize = ConstantManager.Instance.GetAsInt("DotByDot_13s");
                        }
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("DotByDot_13s");
                    }
                    break;
                default:
                    //エラーログ
                    APLog.Print("Common", APLog.LogLevel.Information,
                                "DecodeSizeCalculation.GetDecSizeForDotByDot() ★画数範囲外 ScreenNumber=" + screenNumber.ToString());
                    // An unknown split count leaves decSize at 0, which the second stage turns
                    // into 0x0.
                    decSize = 0;
                    break;
            }

            // Only the configured values 0, 2992, 1920, 1280, 640 and 320 are recognised. Any
            // other value, such as 4000, is logged and gives 0x0, so configuring a larger size
            // here has no effect.
            switch (decSize)
            {
                case 0:
                    width = 0;
                    height = 0;
                    break;
                case 2992:
                    width = 2992;
                    height = 2992;
                    break;
                case 1920:
                    // A 1920 value becomes a square 1920x1920 for V2H2, and 1920x1280 for any
                    // other shape.
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        width = 1920;
                        height = 1920;
                    }
                    else
                    {
                        width = 1920;
                        height = 1280;
                    }
                    break;
                case 1280:
                    // A 1280 value with V2H2 becomes 1280x1920, which is taller than it is wide.
                    // For example, if "DotByDot_4v" returns 1280, the V2H2 four-way split decodes
                    // at 1280x1920.
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        width = 1280;
                        height = 1920;
                    }
                    else
                    {
                        width = 1280;
                        height = 960;
                    }
                    break;
                case 640:
                    width = 640;
                    height = 640;
                    break;
                case 320:
                    width = 320;
                    height = 320;
                    break;
                // Logs the unrecognised configured value so that a wrong constant can be found.
                // The caller receives 0 for both dimensions.
                default:
                    //エラーログ
                    APLog.Print("Common", APLog.LogLevel.Information,
                                "DecodeSizeCalculation.GetDecSizeForDotByDot() ★デコードサイズ範囲外 decsize=" + decSize.ToString());
                    width = 0;
                    height = 0;
                    break;
            }


        }

        /// <summary>
        /// デコードサイズを計算します（H.265・ＤＯＴバイＤＯＴの場合）
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="layoutType">表示方式</param>
        /// <param name="quoridorType">廊下方式</param>
        /// <param name="width">デコードサイズ幅</param>
        /// <param name="height">デコードサイズ縦</param>
        private static void GetDecSizeForDotByDotH265(int screenNumber, AreaLayoutType layoutType, AreaQuoridorType quoridorType, out int width, out int height)
        {

            // Same two-stage lookup as the H264 dot-by-dot table, but every key carries the H265_
            // prefix, so H265 sizes can be set up on their own.
            int decSize = 0;
            switch ((AreaScreenNumber)screenNumber)
            {
                case AreaScreenNumber.DisplayMode01:
                    decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_1");
                    break;
                case AreaScreenNumber.DisplayMode02:
                    // Key selection by split count, shape and layout here matches the H264 table
                    // case for case, including V2H2 taking priority for DisplayMode03.
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_2v");
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_2h");
                    }
                    break;
                case AreaScreenNumber.DisplayMode04:
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_4v");
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_4");
                    }
                    break;
                case AreaScreenNumber.DisplayMode05:
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_5v");
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_5h");
                    }
                    break;
                case AreaScreenNumber.DisplayMode06:
                    switch (quoridorType)
                    {
                        case AreaQuoridorType.V2H2:
                            decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_6v");
                            break;
                        case AreaQuoridorType.V2H1:
                            decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_6h");
                            break;
                        default:
                            decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_6");
                            break;
                    }
                    break;
                case AreaScreenNumber.DisplayMode09:
                    decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_9");
                    break;
                case AreaScreenNumber.DisplayMode16:
                    decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_16");
                    break;
                case AreaScreenNumber.DisplayMode25:
                    decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_25");
                    break;
                case AreaScreenNumber.DisplayMode36:
                    decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_36");
                    break;
                case AreaScreenNumber.DisplayMode49:
                    decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_49");
                    break;
                case AreaScreenNumber.DisplayMode64:
                    decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_64");
                    break;
                case AreaScreenNumber.DisplayMode03:
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_3v");
                    }
                    else if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_3l");
                        }
                        else
                        {
                            decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_3s");
                        }
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_3s");
                    }
                    break;
                case AreaScreenNumber.DisplayMode07:
                    // DisplayMode07 again gives priority to the V2H2 and V2H1 keys before the
                    // layout-based "l" or "s" choice.
                    switch (quoridorType)
                    {
                        case AreaQuoridorType.V2H2:
                            decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_7v");
                            break;
                        case AreaQuoridorType.V2H1:
                            decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_7h");
                            break;
                        default:
                            if (layoutType != AreaLayoutType.AreaConventionType)
                            {
                                if (layoutType == AreaLayoutType.AreaQuoridorType)
                                {
                                    decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_7l");
                                }
                                else
                                {
                                    decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_7s");
                                }
                            }
                            else
                            {
                                decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_7s");
                            }
                            break;
                    }
                    break;
                case AreaScreenNumber.DisplayMode10:
                    if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_10l");
                        }
                        else
                        {
                            decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_10s");
                        }
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_10s");
                    }
                    break;
                case AreaScreenNumber.DisplayMode13:
                    if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_13l");
                        }
                        else
                        {
                            decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_13s");
                        }
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("H265_DotByDot_13s");
                    }
                    break;
                default:
                    //エラーログ
                    APLog.Print("Common", APLog.LogLevel.Information,
                                "DecodeSizeCalculation.GetDecSizeForDotByDot() ★画数範囲外 ScreenNumber=" + screenNumber.ToString());
                    // An unknown split count gives 0 here, and the second stage turns it into 0x0.
                    decSize = 0;
                    break;
            }

            // The second stage recognises the same values as the H264 table. It differs only in
            // the 1920 case below.
            switch (decSize)
            {
                case 0:
                    width = 0;
                    height = 0;
                    break;
                case 2992:
                    width = 2992;
                    height = 2992;
                    break;
                case 1920:
                    // This relies on the numeric order of AreaQuoridorType. Shapes ordered below
                    // V2H2 get 1920x1280, V2H2 gets 1920x1920, and shapes ordered above V2H2 get
                    // 0x0.
                    if (quoridorType < AreaQuoridorType.V2H2)
                    {
                        width = 1920;
                        height = 1280;
                    }
                    else if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        width = 1920;
                        height = 1920;
                    }
                    else
                    {
                        // Unlike the H264 table, a 1920 value with a shape ordered after V2H2
                        // produces 0x0 here, and nothing is logged.
                        width = 0;
                        height = 0;
                    }
                    break;
                case 1280:
                    // The 1280 mapping is the same as in the H264 table: tall 1280x1920 for V2H2,
                    // 1280x960 otherwise.
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        width = 1280;
                        height = 1920;
                    }
                    else
                    {
                        width = 1280;
                        height = 960;
                    }
                    break;
                case 640:
                    width = 640;
                    height = 640;
                    break;
                case 320:
                    width = 320;
                    height = 320;
                    break;
                // Unrecognised configured values, including 4000, are logged and give 0x0.
                default:
                    //エラーログ
                    APLog.Print("Common", APLog.LogLevel.Information,
                                "DecodeSizeCalculation.GetDecSizeForDotByDot() ★デコードサイズ範囲外 decsize=" + decSize.ToString());
                    width = 0;
                    height = 0;
                    break;
            }


        }

        /// <summary>
        /// デコードサイズを計算します（４Kの場合）
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="layoutType">表示方式</param>
        /// <param name="quoridorType">廊下方式</param>
        /// <param name="width">デコードサイズ幅</param>
        /// <param name="height">デコードサイズ縦</param>
        private static void GetDecSizeFor4kDotByDot(int screenNumber, AreaLayoutType layoutType, AreaQuoridorType quoridorType, out int width, out int height)
        {

            // Reached only when dot-by-dot is on and the four-part QuickSyncVideo, OS version,
            // 64-bit and memory test passes, for either image format. Keys carry the 4K_ prefix
            // and are used the same way for H264 and H265.
            int decSize = 0;
            switch ((AreaScreenNumber)screenNumber)
            {
                case AreaScreenNumber.DisplayMode01:
                    decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_1");
                    break;
                case AreaScreenNumber.DisplayMode02:
                    // Key selection here follows the same shape and layout rules as the other
                    // dot-by-dot tables.
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_2v");
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_2h");
                    }
                    break;
                case AreaScreenNumber.DisplayMode04:
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_4v");
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_4");
                    }
                    break;
                case AreaScreenNumber.DisplayMode05:
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_5v");
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_5h");
                    }
                    break;
                case AreaScreenNumber.DisplayMode06:
                    switch (quoridorType)
                    {
                        case AreaQuoridorType.V2H2:
                            decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_6v");
                            break;
                        case AreaQuoridorType.V2H1:
                            decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_6h");
                            break;
                        default:
                            decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_6");
                            break;
                    }
                    break;
                case AreaScreenNumber.DisplayMode09:
                    decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_9");
                    break;
                case AreaScreenNumber.DisplayMode16:
                    decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_16");
                    break;
                case AreaScreenNumber.DisplayMode25:
                    decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_25");
                    break;
                case AreaScreenNumber.DisplayMode36:
                    decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_36");
                    break;
                case AreaScreenNumber.DisplayMode49:
                    decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_49");
                    break;
                case AreaScreenNumber.DisplayMode64:
                    decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_64");
                    break;
                case AreaScreenNumber.DisplayMode03:
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_3v");
                    }
                    else if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_3l");
                        }
                        else
                        {
                            decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_3s");
                        }
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_3s");
                    }
                    break;
                case AreaScreenNumber.DisplayMode07:
                    switch (quoridorType)
                    {
                        case AreaQuoridorType.V2H2:
                            decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_7v");
                            break;
                        case AreaQuoridorType.V2H1:
                            decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_7h");
                            break;
                        default:
                            if (layoutType != AreaLayoutType.AreaConventionType)
                            {
                                if (layoutType == AreaLayoutType.AreaQuoridorType)
                                {
                                    decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_7l");
                                }
                                else
                                {
                                    decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_7s");
                                }
                            }
                            else
                            {
                                decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_7s");
                            }
                            break;
                    }
                    break;
                case AreaScreenNumber.DisplayMode10:
                    if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_10l");
                        }
                        else
                        {
                            decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_10s");
                        }
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_10s");
                    }
                    break;
                case AreaScreenNumber.DisplayMode13:
                    if (layoutType != AreaLayoutType.AreaConventionType)
                    {
                        if (layoutType == AreaLayoutType.AreaQuoridorType)
                        {
                            decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_13l");
                        }
                        else
                        {
                            decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_13s");
                        }
                    }
                    else
                    {
                        decSize = ConstantManager.Instance.GetAsInt("4K_DotByDot_13s");
                    }
                    break;
                default:
                    //エラーログ
                    APLog.Print("Common", APLog.LogLevel.Information,
                                "DecodeSizeCalculation.GetDecSizeFor4kDotByDot() ★画数範囲外 ScreenNumber=" + screenNumber.ToString());
                    // An unknown split count gives 0 here, and the second stage turns it into 0x0.
                    decSize = 0;
                    break;
            }

            // This is the only dot-by-dot table that recognises 4000. It maps 4000 to a non-square
            // 4000x3000, whereas the normal table's enhanced single-screen size is the square
            // 4000x4000.
            switch (decSize)
            {
                case 0:
                    width = 0;
                    height = 0;
                    break;
                case 4000:
                    width = 4000;
                    height = 3000;
                    break;
                case 2992:
                    width = 2992;
                    height = 2992;
                    break;
                case 1920:
                    // The 1920 and 1280 mappings match the H264 table: V2H2 gives 1920x1920 or
                    // 1280x1920, and other shapes give 1920x1280 or 1280x960.
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        width = 1920;
                        height = 1920;
                    }
                    else
                    {
                        width = 1920;
                        height = 1280;
                    }
                    break;
                case 1280:
                    if (quoridorType == AreaQuoridorType.V2H2)
                    {
                        width = 1280;
                        height = 1920;
                    }
                    else
                    {
                        width = 1280;
                        height = 960;
                    }
                    break;
                case 640:
                    width = 640;
                    height = 640;
                    break;
                case 320:
                    width = 320;
                    height = 320;
                    break;
                // Any value outside the recognised set is logged and gives 0x0.
                default:
                    //エラーログ
                    APLog.Print("Common", APLog.LogLevel.Information,
                                "DecodeSizeCalculation.GetDecSizeFor4kDotByDot() ★デコードサイズ範囲外 decsize=" + decSize.ToString());
                    width = 0;
                    height = 0;
                    break;
            }
        }

        /// <summary>
        /// デコードバッファ数、受信待ち時間を取得します
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        /// <param name="mpeg4FluctionCtrl">Mpeg間引き制御</param>
        /// <param name="h264DecoderType">H264デコーダタイプ</param>
        /// <param name="internetModeSetting">インターネットモード設定</param>
        /// <param name="decodeBufferCount">デコードバッファ数</param>
        /// <param name="receiveWaitTime">受信待ち時間</param>
        /// <param name="imageFormat">画像フォーマット</param>
        private static void GetDecodeBufferCountAndReceiveWaitTime(int screenNumber, int mpeg4FluctionCtrl, int h264DecoderType, bool internetModeSetting, ref int decodeBufferCount, ref int receiveWaitTime, ImageFormat imageFormat = ImageFormat.H264)
        {
            //ライブ画面とビュワーでデコードバッファ数を共通化
            if (screenNumber <= (int)MaxScreen.DisplayMode16)
            {
                // Configured values are looked up only when the split count is at most
                // DisplayMode16 and thinning control is FluctionAfterFewSeconds. The key is a
                // prefix followed by the raw screen number, so each split count needs its own
                // configured entry.
                if (mpeg4FluctionCtrl == (int)Fluction.FluctionAfterFewSeconds)
                {
                    // Decoder type 3 is checked before the image format, so an H265 stream with
                    // h264DecoderType 3 still reads the QSV key.
                    if (h264DecoderType == 3)
                    {
                        // Example: screenNumber 9 with decoder type 3 reads
                        // "MPEG4FluctionBufferForQSV_9".
                        string keyName = "MPEG4FluctionBufferForQSV_" + screenNumber.ToString();
                        decodeBufferCount = ConstantManager.Instance.GetAsInt(keyName);
                    }
                    else if (imageFormat == ImageFormat.H265)
                    {
                        string keyName = "MPEG4FluctionBufferForH265_" + screenNumber.ToString();
                        decodeBufferCount = ConstantManager.Instance.GetAsInt(keyName);
                    }
                    else
                    {
                        // Example: screenNumber 1 with decoder type 1 and H264 reads
                        // "MPEG4FluctionBuffer_1".
                        string keyName = "MPEG4FluctionBuffer_" + screenNumber.ToString();
                        decodeBufferCount = ConstantManager.Instance.GetAsInt(keyName);
                    }

                    // The wait time does not depend on decoder type or format. Only internet mode
                    // decides between the configured ReceiveBufferTime value and 0.
                    if (internetModeSetting == true)
                    {
                        receiveWaitTime = ConstantManager.Instance.GetAsInt("ReceiveBufferTime");
                    }
                    else
                    {
                        receiveWaitTime = 0;
                    }
                }
                else
                {
                    // Any other thinning control value uses the fixed DEC_BUF count of 2 and no
                    // wait, without touching ConstantManager.
                    decodeBufferCount = DEC_BUF;
                    receiveWaitTime = 0;
                }
            }
            else
            {
                // Split counts above DisplayMode16 also get 2 buffers and no wait. Zero and
                // negative counts do not come here, because they satisfy the upper-bound check
                // above.
                decodeBufferCount = DEC_BUF;
                receiveWaitTime = 0;
            }
        }

        /// <summary>
        /// デコードバッファ数を取得します（VIモードの場合は単画面同様の値とする
        /// </summary>
        /// <param name="screenNumber">映像画数</param>
        public static int GetDecodeBufferCountForVI(int screenNumber)
        {
            // No thinning control, decoder type or format is considered. Split counts above
            // DisplayMode16 return 0, not DEC_BUF, so this differs from the shared routine in that
            // case.
            int decodeBufferCount = 0;
            //ライブ画面とビュワーでデコードバッファ数を共通化
            if (screenNumber <= (int)MaxScreen.DisplayMode16)
            {
                // Example: screenNumber 4 reads "MPEG4FluctionBufferForVI_4". As in the shared
                // routine, the key is built from the raw screen number.
                string keyName = "MPEG4FluctionBufferForVI_" + screenNumber.ToString();
                decodeBufferCount = ConstantManager.Instance.GetAsInt(keyName);
            }
            // Returns the configured value, or 0 when the split count is above the limit.
            return decodeBufferCount;
        }

        #endregion

        /// <summary>
        /// ＤＯＴバイＤＯＴ区分
        /// </summary>
        public enum DotByDot
        {
            /// <summary>
            /// GetDecSize compares only against Off. On, and any other value cast to this enum,
            /// takes the dot-by-dot branches.
            /// </summary>
            Off = 0,
            On = 1,
        }

        /// <summary>
        /// 画像フォーマット
        /// </summary>
        public enum ImageFormat
        {
            /// <summary>
            /// H264 is the default format in the private size and buffer methods. Only H265
            /// switches the registry value and the buffer key, while any value other than H264
            /// reaches the H265 size table.
            /// </summary>
            H264 = 0,
            H265 = 1,
        }
    }
}
