/*
 * Drives device upgrades over HTTP. UPGRADE_GO checks a local upgrade file against the version the
 * device reports, picks a key URL and a save URL for the chosen upgrade kind, fetches an upgrade
 * key and posts the file. It then waits for the device to go down and come back before CK_UPG_VERR
 * reads the version back to judge the result. AUTO_UPGRADE instead asks the device to fetch new
 * firmware itself and only waits for the reboot. The private builders return the UPG_TEMP URL
 * pairs that UPGRADE_GO uses, DO_UPGRADE turns the upload response into a STATUS, and progress
 * goes out through FUNC_OUTPUT as console text and FILL_STATUS events.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

using EVVADEX.DATA;
using EVVADEX.FUNC;
using EVVADEX.SDK;

namespace EVVADEX.FLOW
{
  /// <summary>
  /// 升級流程
  /// </summary>
  public static class FLOW_UPGRADE
  {
    /// <summary>
    /// Returns the first non-OK STATUS from each stage, so the caller sees which stage stopped. The
    /// upload result itself is only logged; success is decided later by the boot waits and
    /// CK_UPG_VERR. Unknown UPGRADE_CMD values, and UPGRADE_MODE values the builders do not handle,
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    public static STATUS UPGRADE_GO(this UPGRADE_REQ REQ)
    {
      var xConnect = REQ.XCONNECT;
      var xG = xConnect.H;
      // The UID built from MAC, address and port keys every status event and every boot wait in
      // this method.
      var xUID = new UID(xG, xConnect.MAC, xConnect.Ip, xConnect.Port);

      // A missing file stops the flow before any request reaches the device.
      var bFile_Exist = File.Exists(REQ.FILE_FULL_PATH);
      if (!bFile_Exist) return STATUS.FILE_NOT_FOUND;

      // The version string used by the pre-check and the final comparison is the file name with
      // every occurrence of .upg, .bin and .img removed. For example, FW_2.1.bin gives FW_2.1, and
      // the device must later report exactly that string for the version-checked kinds to pass.
      var file_fw = FUNC_DATA.GetNameFormPath(REQ.FILE_FULL_PATH).Replace(".upg", "").Replace(".bin", "").Replace(".img", "");

      /////////////////////////////////////////

      var xSYSTME_INFO = new SYSTEM_INFO();
      var xSYSTEM_LOG = new SYSTEM_LOG();

      // ENR and CONFIG_SET skip reading the device, so xSYSTME_INFO and xSYSTEM_LOG stay
      // default-constructed. Their PLATFORM value still feeds the extra-wait check after the
      // reboot.
      var bNotGet_OLD_FW = REQ.UPGRADE_CMD == UPGRADE_CMD.ENR || REQ.UPGRADE_CMD == UPGRADE_CMD.CONFIG_SET;

      if (!bNotGet_OLD_FW)
      {
        // Both reads must succeed here. CK_URL is given CHECK_SOURCE_NOT_FOUND as the failure
        // status, and any non-OK result is returned unchanged.
        var url_result_system_info = FUNC_URL.SEND_URL(xConnect, URL_CMD.SYSTEM_INFO);
        var result = FUNC_URL.CK_URL(url_result_system_info, STATUS.CHECK_SOURCE_NOT_FOUND);
        if (result != STATUS.OK) return result;
        xSYSTME_INFO = FUNC_DATA.SYSTEM_INFO(url_result_system_info);

        var url_result_system_log = FUNC_URL.SEND_URL(xConnect, URL_CMD.SYSTEM_LOG);
        result = FUNC_URL.CK_URL(url_result_system_log, STATUS.CHECK_SOURCE_NOT_FOUND);
        if (result != STATUS.OK) return result;
        xSYSTEM_LOG = FUNC_DATA.SYSTEM_LOG(url_result_system_log);
      }

      //UPGRADE_FILE
      var uUpgrade_Temp = new UPG_TEMP();
      switch (REQ.UPGRADE_CMD)
      {
        case UPGRADE_CMD.FIRMWARE:
          // NOT_CHECK skips the format check entirely. Otherwise the stripped file name is checked
          // against the running firmware version with the arguments 0 and 10.
          var bCk_FW_Firmware = REQ.NOT_CHECK;
          if (!bCk_FW_Firmware) bCk_FW_Firmware = FUNC_DATA.CK_UPG_FILE_FORMAT(file_fw, xSYSTME_INFO.FIRMWARE_VERSION, 0, 10);
          if (!bCk_FW_Firmware) return STATUS.FILE_FORMAT_NG;
          uUpgrade_Temp = xConnect.FIRMWARE(REQ.UPGRADE_MODE);
          break;

        case UPGRADE_CMD.ISP_IMAGE:
          var bCk_FW_ISP_IMAGE = REQ.NOT_CHECK;
          // ISP images are checked against the ISP version from the system log, not against the
          // main firmware version.
          if (!bCk_FW_ISP_IMAGE) bCk_FW_ISP_IMAGE = FUNC_DATA.CK_UPG_FILE_FORMAT(file_fw, xSYSTEM_LOG.ISP_FIRMWARE, 0, 10);
          if (!bCk_FW_ISP_IMAGE) return STATUS.FILE_FORMAT_NG;
          uUpgrade_Temp = xConnect.ISP_IMAGE(REQ.UPGRADE_MODE);
          break;

        case UPGRADE_CMD.BOOTLOADER:
          var bCk_FW_BOOTLOADER = REQ.NOT_CHECK;
          // The bootloader check passes 14 instead of 10 as the last argument and compares against
          // the bootloader version from the system log.
          if (!bCk_FW_BOOTLOADER) bCk_FW_BOOTLOADER = FUNC_DATA.CK_UPG_FILE_FORMAT(file_fw, xSYSTEM_LOG.BOOTLOADER, 0, 14);
          if (!bCk_FW_BOOTLOADER) return STATUS.FILE_FORMAT_NG;
          uUpgrade_Temp = xConnect.BOOTLOADER(REQ.UPGRADE_MODE);
          break;

        case UPGRADE_CMD.BOOTLOADER_FIRMWARE:
          var bCk_FW_BOOTLOADER_FIRMWARE = REQ.NOT_CHECK;
          // Combined bootloader and firmware files are checked against the main firmware version,
          // as FIRMWARE is.
          if (!bCk_FW_BOOTLOADER_FIRMWARE) bCk_FW_BOOTLOADER_FIRMWARE = FUNC_DATA.CK_UPG_FILE_FORMAT(file_fw, xSYSTME_INFO.FIRMWARE_VERSION, 0, 10);
          if (!bCk_FW_BOOTLOADER_FIRMWARE) return STATUS.FILE_FORMAT_NG;
          uUpgrade_Temp = xConnect.BOOTLOADER_FIRMWARE(REQ.UPGRADE_MODE);
          break;

        case UPGRADE_CMD.CONFIG_SET:
          // Config uploads have no format check and read no version beforehand.
          uUpgrade_Temp = xConnect.CONFIG_SET(REQ.UPGRADE_MODE);
          break;

        case UPGRADE_CMD.ENR:
          // ENR takes the old version from the scan table entry for this MAC instead of querying
          // the device.
          var xENR_UID = (UID)FUNC_DATA.CD_GET(xG.UID_SCAN, xConnect.MAC);

          var strOldFW = xENR_UID.FW;
          // The checks run in this order: empty stored version, then NOT_CHECK, then the format
          // check. An empty stored version passes outright, so such a device can be upgraded
          // without any format check.
          var bCk_ENR = strOldFW == string.Empty;
          if (!bCk_ENR) bCk_ENR = REQ.NOT_CHECK;
          if (!bCk_ENR) bCk_ENR = FUNC_DATA.CK_UPG_FILE_FORMAT(file_fw, strOldFW, 0, 10);
          if (!bCk_ENR) return STATUS.FILE_FORMAT_NG;

          uUpgrade_Temp = xConnect.FIRMWARE_ENR(REQ.UPGRADE_MODE);
          break;

        // PROFILE, DEVCAP and OEM go straight to URL selection without a version check.
        case UPGRADE_CMD.PROFILE:
          uUpgrade_Temp = xConnect.PROFILE(REQ.UPGRADE_MODE);
          break;

        case UPGRADE_CMD.DEVCAP:
          uUpgrade_Temp = xConnect.DEVCAP(REQ.UPGRADE_MODE);
          break;

        case UPGRADE_CMD.OEM:
          uUpgrade_Temp = xConnect.OEM(REQ.UPGRADE_MODE);
          break;

        default:
          throw new ArgumentOutOfRangeException();
      }

      // The key URL is called before any file is sent. A non-OK result is returned, with
      // UPGRADE_NOT_SUPPORT as the failure status passed to CK_URL.
      var url_result = FUNC_URL.SEND_URL_DIRECT(xConnect, uUpgrade_Temp.UPG_KEY);
      var upg_key_result = FUNC_URL.CK_URL(url_result, STATUS.UPGRADE_NOT_SUPPORT);
      if (upg_key_result != STATUS.OK) return upg_key_result;

      ////////////////////////////////////////////////

      var get_upg_key = FUNC_DATA.GET_UPG_KEY(url_result);
      // The key parsed from that response goes into the upload request. It is fetched once and
      // reused if a second upload follows.
      FUNC_OUTPUT.CONSOLE(xG, $"{xConnect.MAC} GET_UPG_KEY= {get_upg_key}");

      /////////////////////////////////////////////////
      /// ISP
      /////////////////////////////////////////////////
      var bCanUpgTwoTimesForIsp = FUNC_SP_CASE.IsNeedUpgTwoTimes(file_fw);

      // Whether a second identical upload is needed was decided from the file name alone, before
      // the first upload starts.
      FUNC_OUTPUT.CONSOLE(xG, "UPLOADING");
      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.LONG_WATING_START));
      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.UPLOAD_START));
      /////////////////////////////////////////////////
      var uplaod_req = new UPLOAD_REQ(xG, uUpgrade_Temp.UPG_SAVE, get_upg_key, REQ.FILE_FULL_PATH, REQ.MD5_FILE_FULL_PATH);

      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.LONG_WATING_START));

      // DO_UPGRADE blocks until the device answers or the request fails. Its STATUS is only
      // logged, and control goes on to the reboot waits whatever it is.
      var upload_result = uplaod_req.DO_UPGRADE();

      FUNC_OUTPUT.CONSOLE(xG, $"{xConnect.MAC} UPLOAD_RESULT : {upload_result}");

      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.LONG_WATING_END));

      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.UPLOAD_END));
      /////////////////////////////////////////////////

      var result_boot_off1 = FUNC_WAIT.BOOT_OFF(xUID);
      // The device must first be seen going down. If BOOT_OFF does not report that, the flow ends
      // with BOOT_OFF_TM and no further upload or check runs.
      if (!FUNC_DATA.IsBootOff(result_boot_off1)) return STATUS.BOOT_OFF_TM;

      // A fixed wait of BOOT_ON_WAIT_TIME follows before polling for the device to come back.
      FUNC_WAIT.NORMAL_WAIT(xUID, xG.BOOT_ON_WAIT_TIME);

      /////////////////////////////////////////////////
      /// SP.別等太久
      /////////////////////////////////////////////////
      if (FUNC_SP_CASE.IsNeedUpgWaitTwoMin(xSYSTME_INFO.PLATFORM))
      {
        // Tops the fixed wait up to AFTER_UPG_WAIT_TIME. With AFTER_UPG_WAIT_TIME 120 and
        // BOOT_ON_WAIT_TIME 30, the extra wait is 90, so 120 in all.
        var SP_J20_J30_SwitchCase = xG.AFTER_UPG_WAIT_TIME - xG.BOOT_ON_WAIT_TIME;
        FUNC_WAIT.NORMAL_WAIT(xUID, SP_J20_J30_SwitchCase);
      }
      if (REQ.UPGRADE_CMD == UPGRADE_CMD.ENR)
      {
        // ENR adds the same top-up independently of the platform test. An ENR upgrade on a
        // platform that also needs it waits 30 + 90 + 90 = 210 with the numbers above.
        var SP_J20_J30_SwitchCase = xG.AFTER_UPG_WAIT_TIME - xG.BOOT_ON_WAIT_TIME;
        FUNC_WAIT.NORMAL_WAIT(xUID, SP_J20_J30_SwitchCase);
      }

      // BOOT_ON_TM is returned when BOOT_ON does not report the device as back.
      var result_boot_on1 = FUNC_WAIT.BOOT_ON(xUID);
      if (!FUNC_DATA.IsBootOn(result_boot_on1)) return STATUS.BOOT_ON_TM;

      // Single-upload files go straight to verification; the rest fall through to a second pass.
      if (!bCanUpgTwoTimesForIsp)
      {
        FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.CHECKING));
        return CK_UPG_VERR(file_fw, REQ, xConnect);
      }

      /////////////////////////////////////////////////
      /// 完成 - 第二次
      /////////////////////////////////////////////////

      FUNC_OUTPUT.CONSOLE(xG, "UPLOADING");
      // The second pass repeats the upload with the same save URL, key and files; the key URL is
      // not called again.
      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.LONG_WATING_START));
      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.UPLOAD_START));
      /////////////////////////////////////////////////
      uplaod_req = new UPLOAD_REQ(xG, uUpgrade_Temp.UPG_SAVE, get_upg_key, REQ.FILE_FULL_PATH, REQ.MD5_FILE_FULL_PATH);

      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.LONG_WATING_START));

      upload_result = uplaod_req.DO_UPGRADE();

      FUNC_OUTPUT.CONSOLE(xG, $"{xConnect.MAC} UPLOAD_RESULT : {upload_result}");

      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.LONG_WATING_END));

      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.UPLOAD_END));
      /////////////////////////////////////////////////

      var result_boot_off2 = FUNC_WAIT.BOOT_OFF(xUID);
      // The reboot waits repeat exactly as after the first upload, including both top-ups.
      if (!FUNC_DATA.IsBootOff(result_boot_off2)) return STATUS.BOOT_OFF_TM;

      FUNC_WAIT.NORMAL_WAIT(xUID, xG.BOOT_ON_WAIT_TIME);

      /////////////////////////////////////////////////
      /// SP.別等太久
      /////////////////////////////////////////////////
      if (FUNC_SP_CASE.IsNeedUpgWaitTwoMin(xSYSTME_INFO.PLATFORM))
      {
        var SP_J20_J30_SwitchCase = xG.AFTER_UPG_WAIT_TIME - xG.BOOT_ON_WAIT_TIME;
        FUNC_WAIT.NORMAL_WAIT(xUID, SP_J20_J30_SwitchCase);
      }
      if (REQ.UPGRADE_CMD == UPGRADE_CMD.ENR)
      {
        var SP_J20_J30_SwitchCase = xG.AFTER_UPG_WAIT_TIME - xG.BOOT_ON_WAIT_TIME;
        FUNC_WAIT.NORMAL_WAIT(xUID, SP_J20_J30_SwitchCase);
      }

      var result_boot_on2 = FUNC_WAIT.BOOT_ON(xUID);
      if (!FUNC_DATA.IsBootOn(result_boot_on2)) return STATUS.BOOT_ON_TM;

      /////////////////////////////////////////////////
      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.CHECKING));
      // Verification runs only once, after the second reboot.
      return CK_UPG_VERR(file_fw, REQ, xConnect);
    }

    /// <summary>
    /// 自動升級
    /// </summary>
    /// <param name="xConnect"></param>
    /// <returns></returns>
    public static STATUS AUTO_UPGRADE(this CONNECT xConnect)
    {
      // The device fetches and installs its own firmware. Nothing is uploaded from here and no
      // version is compared afterwards, so the outcome rests only on whether the device reboots.
      var xG = xConnect.H;
      var xUID = new UID(xG, xConnect.MAC, xConnect.Ip, xConnect.Port);

      var url_result_system_info = FUNC_URL.SEND_URL(xConnect, URL_CMD.SYSTEM_INFO);
      var result = FUNC_URL.CK_URL(url_result_system_info, STATUS.CHECK_SOURCE_NOT_FOUND);
      if (result != STATUS.OK) return result;
      var xSYSTME_INFO = FUNC_DATA.SYSTEM_INFO(url_result_system_info);

      // Platforms rejected by IsCanAutoUpgrade stop here with UPGRADE_NOT_SUPPORT, before the
      // device is asked about new firmware.
      var bCanAutoUpg = FUNC_SP_CASE.IsCanAutoUpgrade(xSYSTME_INFO.PLATFORM);
      if (!bCanAutoUpg) return STATUS.UPGRADE_NOT_SUPPORT;

      var url_result_check_new_firmware = FUNC_URL.SEND_URL(xConnect, URL_CMD.CHECK_NEW_FIRMWARE);
      var check_new_firmware_result = FUNC_URL.CK_URL(url_result_check_new_firmware, STATUS.DOWNLOAD_CENTER_NG);
      if (check_new_firmware_result != STATUS.OK) return check_new_firmware_result;
      var xAUTO_FIRMWARE = FUNC_DATA.AUTO_FIRMWARE_INFO(url_result_check_new_firmware);

      FUNC_OUTPUT.CONSOLE(xG, $"NEW_FIRMWARE_COUNT={xAUTO_FIRMWARE.NEW_FIRMWARE_COUNT}");

      // A count of zero returns NO_NEW_UPG_FILE without triggering a download.
      var bCheckNewFW_Count = xAUTO_FIRMWARE.NEW_FIRMWARE_COUNT != 0;
      if (!bCheckNewFW_Count) return STATUS.NO_NEW_UPG_FILE;

      // The download request gets the upload timeout for this one call. The shared URL timeout is
      // set back on both the failure path and the success path.
      var tmp_url_timeout_mtime = xG.URL_TIMEOUT_MTIME;
      xG.URL_TIMEOUT_MTIME = xG.UPLOAD_TIMEOUT_MTIME;
      var url_result_firmware_network = FUNC_URL.SEND_URL(xConnect, URL_CMD.FIRMWARE_NETWORK);
      var firmware_network_result = FUNC_URL.CK_URL(url_result_firmware_network, STATUS.DOWNLOAD_CENTER_NG);
      if (firmware_network_result != STATUS.OK)
      {
        xG.URL_TIMEOUT_MTIME = tmp_url_timeout_mtime;
        return firmware_network_result;
      }
      xG.URL_TIMEOUT_MTIME = tmp_url_timeout_mtime;

      // The response status is logged only.
      FUNC_OUTPUT.CONSOLE(xG, $"{xConnect.MAC} UPLOAD_RESULT : {url_result_firmware_network.STATUS}");

      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.LONG_WATING_END));

      FUNC_OUTPUT.STATUS(xG, new FILL_STATUS(xUID, STATUS.UPLOAD_END));
      /////////////////////////////////////////////////

      var result_boot_off = FUNC_WAIT.BOOT_OFF(xUID);
      // Unlike UPGRADE_GO, there is no fixed BOOT_ON_WAIT_TIME wait here. On platforms needing the
      // top-up, only the difference is waited before polling for boot-on.
      if (!FUNC_DATA.IsBootOff(result_boot_off)) return STATUS.BOOT_OFF_TM;

      /////////////////////////////////////////////////
      /// SP.別等太久
      /////////////////////////////////////////////////
      if (FUNC_SP_CASE.IsNeedUpgWaitTwoMin(xSYSTME_INFO.PLATFORM))
      {
        var SP_J20_J30_SwitchCase = xG.AFTER_UPG_WAIT_TIME - xG.BOOT_ON_WAIT_TIME;
        FUNC_WAIT.NORMAL_WAIT(xUID, SP_J20_J30_SwitchCase);
      }

      var result_boot_on = FUNC_WAIT.BOOT_ON(xUID);
      // A device that comes back yields AUTO_DOWNLOAD_AND_PASS, otherwise AUTO_DOWNLOAD_AND_FAIL.
      // A missed boot-off has already returned BOOT_OFF_TM above.
      return FUNC_DATA.IsBootOn(result_boot_on)
        ? STATUS.AUTO_DOWNLOAD_AND_PASS
        : STATUS.AUTO_DOWNLOAD_AND_FAIL;
    }

    #region PRIVATE

    /// <summary>
    /// 升級
    /// </summary>
    /// <param name="req"></param>
    /// <returns></returns>
    private static STATUS DO_UPGRADE(this UPLOAD_REQ req)
    {
      var xG = req.H;

      try
      {
        // Posts the file as multipart form data using the save URL and key in the request. A
        // WebException is mapped below; other exception types propagate to the caller.
        var response = Upload.MultipartFormDataPost(req);

        // The response is disposed on every path out of this block, including the return.
        using (response)
        {
          var dataStream = response.GetResponseStream();
          var dataStreamReader = new StreamReader(dataStream);
          var xml = dataStreamReader.ReadToEnd();
          FUNC_OUTPUT.CONSOLE(xG, xml);

          // Success is a case-sensitive ordinal search for OK anywhere in the body. A reply
          // containing OK in any position counts as UPGRADE_OK; one with only lowercase ok does
          // not.
          return (xml.IndexOf("OK", StringComparison.Ordinal) != -1)
            ? STATUS.UPGRADE_OK
            : STATUS.UPGRADE_NG;
        }
      }
      catch (WebException ex)
      {
        // Timeouts are told apart from other network failures; every other WebException status
        // becomes UPGRADE_NO_RESPONSE.
        return (ex.Status == WebExceptionStatus.Timeout)
          ? STATUS.UPGRADE_TIMEOUT
          : STATUS.UPGRADE_NO_RESPONSE;
      }
    }

    /// <summary>
    /// 升級路徑.固件
    /// </summary>
    /// <param name="xConnect"></param>
    /// <param name="mode"> </param>
    /// <returns></returns>
    private static UPG_TEMP FIRMWARE(this CONNECT xConnect, UPGRADE_MODE mode)
    {
      var xU = new UPG_TEMP();
      // The key URL is queried before the upload and the save URL is used for the upload itself.
      // In UPDATE mode only the key URL carries the connection's user and password in its query
      // string; the save URL carries none.
      switch (mode)
      {
        case UPGRADE_MODE._80503736:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?FIRMWARE";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?FIRMWARE_SAVE";
          break;

        case UPGRADE_MODE.UPDATE:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?USER={xConnect.User}&PWD={xConnect.Pwd}&FIRMWARE";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?FIRMWARE_SAVE";
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
      }

      return xU;
    }

    /// <summary>
    /// 升級路徑.ISP
    /// </summary>
    /// <param name="xConnect"></param>
    /// <param name="mode"> </param>
    /// <returns></returns>
    private static UPG_TEMP ISP_IMAGE(this CONNECT xConnect, UPGRADE_MODE mode)
    {
      var xU = new UPG_TEMP();
      // Same layout as FIRMWARE, with ISP_IMAGE in the query.
      switch (mode)
      {
        case UPGRADE_MODE._80503736:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?ISP_IMAGE";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?ISP_IMAGE_SAVE";
          break;

        case UPGRADE_MODE.UPDATE:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?USER={xConnect.User}&PWD={xConnect.Pwd}&ISP_IMAGE";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?ISP_IMAGE_SAVE";
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
      }

      return xU;
    }

    /// <summary>
    /// 升級路徑.BOOTLOADER
    /// </summary>
    /// <param name="xConnect"></param>
    /// <param name="mode"> </param>
    /// <returns></returns>
    private static UPG_TEMP BOOTLOADER(this CONNECT xConnect, UPGRADE_MODE mode)
    {
      var xU = new UPG_TEMP();
      // Both modes give the same _80503736 URLs without credentials, so UPGRADE_MODE does not
      // change a bootloader upgrade.
      switch (mode)
      {
        case UPGRADE_MODE._80503736:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?BOOTLOADER";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?BOOTLOADER_SAVE";
          break;

        case UPGRADE_MODE.UPDATE:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?BOOTLOADER";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?BOOTLOADER_SAVE";
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
      }

      return xU;
    }

    /// <summary>
    /// 升級路徑.BOOTLOADER + FIRMWARE
    /// </summary>
    /// <param name="xConnect"></param>
    /// <param name="mode"> </param>
    /// <returns></returns>
    private static UPG_TEMP BOOTLOADER_FIRMWARE(this CONNECT xConnect, UPGRADE_MODE mode)
    {
      var xU = new UPG_TEMP();
      // Follows the FIRMWARE pattern: the UPDATE key URL carries credentials and the save URL does
      // not.
      switch (mode)
      {
        case UPGRADE_MODE._80503736:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?BOOTLOADER_FIRMWARE";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?BOOTLOADER_FIRMWARE_SAVE";
          break;

        case UPGRADE_MODE.UPDATE:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?USER={xConnect.User}&PWD={xConnect.Pwd}&BOOTLOADER_FIRMWARE";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?BOOTLOADER_FIRMWARE_SAVE";
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
      }

      return xU;
    }

    /// <summary>
    /// Both modes use the update path with credentials on the key URL. The save query is
    /// CONFIG_SAVE, not CONFIG_SET_SAVE.
    /// </summary>
    private static UPG_TEMP CONFIG_SET(this CONNECT xConnect, UPGRADE_MODE mode)
    {
      var xU = new UPG_TEMP();
      switch (mode)
      {
        case UPGRADE_MODE._80503736:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?USER={xConnect.User}&PWD={xConnect.Pwd}&CONFIG_SET";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?CONFIG_SAVE";
          break;

        case UPGRADE_MODE.UPDATE:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?USER={xConnect.User}&PWD={xConnect.Pwd}&CONFIG_SET";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?CONFIG_SAVE";
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
      }

      return xU;
    }

    /// <summary>
    /// Uses the update-path firmware URLs in both modes, the same as FIRMWARE's UPDATE branch, even
    /// when _80503736 is requested.
    /// </summary>
    private static UPG_TEMP FIRMWARE_ENR(this CONNECT xConnect, UPGRADE_MODE mode)
    {
      var xU = new UPG_TEMP();
      switch (mode)
      {
        case UPGRADE_MODE._80503736:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?USER={xConnect.User}&PWD={xConnect.Pwd}&FIRMWARE";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?FIRMWARE_SAVE";
          break;

        case UPGRADE_MODE.UPDATE:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?USER={xConnect.User}&PWD={xConnect.Pwd}&FIRMWARE";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/update?FIRMWARE_SAVE";
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
      }

      return xU;
    }

    /// <summary>
    /// 升級路徑.OEM
    /// </summary>
    /// <param name="xConnect"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    private static UPG_TEMP OEM(this CONNECT xConnect, UPGRADE_MODE mode)
    {
      var xU = new UPG_TEMP();
      // As with PROFILE and DEVCAP below, both modes produce the same _80503736 URLs.
      switch (mode)
      {
        case UPGRADE_MODE._80503736:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?OEM";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?OEM_SAVE";
          break;

        case UPGRADE_MODE.UPDATE:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?OEM";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?OEM_SAVE";
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
      }

      return xU;
    }

    /// <summary>
    /// 升級路徑.PROFILE
    /// </summary>
    /// <param name="xConnect"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    private static UPG_TEMP PROFILE(this CONNECT xConnect, UPGRADE_MODE mode)
    {
      var xU = new UPG_TEMP();
      switch (mode)
      {
        case UPGRADE_MODE._80503736:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?PROFILE";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?PROFILE_SAVE";
          break;

        case UPGRADE_MODE.UPDATE:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?PROFILE";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?PROFILE_SAVE";
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
      }

      return xU;
    }

    /// <summary>
    /// 升級路徑.DEVCAP
    /// </summary>
    /// <param name="xConnect"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    private static UPG_TEMP DEVCAP(this CONNECT xConnect, UPGRADE_MODE mode)
    {
      var xU = new UPG_TEMP();
      switch (mode)
      {
        case UPGRADE_MODE._80503736:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?DEVCAP";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?DEVCAP_SAVE";
          break;

        case UPGRADE_MODE.UPDATE:
          xU.UPG_KEY = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?DEVCAP";
          xU.UPG_SAVE = $"http://{xConnect.Ip}:{xConnect.Port}/cgi-bin/80503736?DEVCAP_SAVE";
          break;

        default:
          throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
      }

      return xU;
    }

    /// <summary>
    /// Confirms the upgrade by reading the version back and comparing it with the stripped file
    /// name. NOT_CHECK returns UPGRADE_OK without contacting the device.
    /// </summary>
    private static STATUS CK_UPG_VERR(this string newfw, UPGRADE_REQ REQ, CONNECT xConnect)
    {
      var bCk_NOT_CHECK = REQ.NOT_CHECK;
      if (bCk_NOT_CHECK) return STATUS.UPGRADE_OK;

      var xG = xConnect.H;
      // In _80503736 mode the connection is pointed at the address and port recorded for this MAC
      // in the scan table and given fixed login values. The version reads below then go to that
      // address with those values.
      if (REQ.UPGRADE_MODE == UPGRADE_MODE._80503736)
      {
        var xUID_SCAN = (UID)FUNC_DATA.CD_GET(xG.UID_SCAN, xConnect.MAC);
        // A scan entry with an empty MAC is reported as CHECK_SOURCE_NOT_FOUND, and the connection
        // is left unchanged.
        if (xUID_SCAN.MAC == string.Empty) return STATUS.CHECK_SOURCE_NOT_FOUND;

        xConnect.Ip = xUID_SCAN.IP;
        xConnect.Port = xUID_SCAN.PORT;
        xConnect.User = "admin";
        xConnect.Pwd = "123456";
      }

      var xSYSTME_INFO = new SYSTEM_INFO();
      var xSYSTEM_LOG = new SYSTEM_LOG();

      var bNotGet_OLD_FW = false;
      // Only ENR skips the reads here. CONFIG_SET, skipped at the start of UPGRADE_GO, does read
      // the device now.
      bNotGet_OLD_FW = REQ.UPGRADE_CMD == UPGRADE_CMD.ENR;

      if (!bNotGet_OLD_FW)
      {
        // Both requests are sent before either result is checked.
        var url_result_system_info = FUNC_URL.SEND_URL(xConnect, URL_CMD.SYSTEM_INFO);
        var url_result_system_log = FUNC_URL.SEND_URL(xConnect, URL_CMD.SYSTEM_LOG);

        var system_info_result = FUNC_URL.CK_URL(url_result_system_info, STATUS.CHECK_SOURCE_NOT_FOUND);
        if (system_info_result != STATUS.OK) return system_info_result;
        var system_log_result = FUNC_URL.CK_URL(url_result_system_log, STATUS.CHECK_SOURCE_NOT_FOUND);
        // A failed system log read is fatal only for ISP_IMAGE and BOOTLOADER, whose checks below
        // use log fields; other kinds continue.
        if (system_log_result != STATUS.OK && (REQ.UPGRADE_CMD == UPGRADE_CMD.ISP_IMAGE || REQ.UPGRADE_CMD == UPGRADE_CMD.BOOTLOADER)) return system_log_result;
        xSYSTME_INFO = FUNC_DATA.SYSTEM_INFO(url_result_system_info);
        xSYSTEM_LOG = FUNC_DATA.SYSTEM_LOG(url_result_system_log);

        // An empty MAC_ADDRESS in the parsed info is treated as an unreadable device.
        var bNo_MAC = xSYSTME_INFO.MAC_ADDRESS == string.Empty;
        if (bNo_MAC) return STATUS.CHECK_SOURCE_NOT_FOUND;
      }

      switch (REQ.UPGRADE_CMD)
      {
        case UPGRADE_CMD.FIRMWARE:
          // Comparisons use exact string equality, so the reported version must match the stripped
          // file name character for character, case included.
          return newfw == xSYSTME_INFO.FIRMWARE_VERSION
            ? STATUS.UPGRADE_OK
            : STATUS.UPGRADE_NG;

        case UPGRADE_CMD.ISP_IMAGE:
          return newfw == xSYSTEM_LOG.ISP_FIRMWARE
            ? STATUS.UPGRADE_OK
            : STATUS.UPGRADE_NG;

        case UPGRADE_CMD.BOOTLOADER:
          return newfw == xSYSTEM_LOG.BOOTLOADER
            ? STATUS.UPGRADE_OK
            : STATUS.UPGRADE_NG;

        case UPGRADE_CMD.BOOTLOADER_FIRMWARE:
          return newfw == xSYSTME_INFO.FIRMWARE_VERSION
            ? STATUS.UPGRADE_OK
            : STATUS.UPGRADE_NG;

        // CONFIG_SET, OEM, PROFILE and DEVCAP are not version-checked; reaching this switch is
        // enough for UPGRADE_OK.
        case UPGRADE_CMD.CONFIG_SET:
          return STATUS.UPGRADE_OK;

        case UPGRADE_CMD.ENR:
          // ENR compares against the FW stored in the scan table entry for this MAC rather than a
          // value read from the device.
          var xENR_UID = (UID)FUNC_DATA.CD_GET(xG.UID_SCAN, xConnect.MAC);
          return newfw == xENR_UID.FW
            ? STATUS.UPGRADE_OK
            : STATUS.UPGRADE_NG;

        case UPGRADE_CMD.OEM:
          return STATUS.UPGRADE_OK;

        case UPGRADE_CMD.PROFILE:
          return STATUS.UPGRADE_OK;

        case UPGRADE_CMD.DEVCAP:
          return STATUS.UPGRADE_OK;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    #endregion
  }
}
