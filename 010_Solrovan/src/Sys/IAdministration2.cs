using System;

namespace Solrovan.Sys
{
    /// <summary>
    /// Operation codes checked by IAdministration; the position of each member is its numeric code.
    /// </summary>
    public enum RIGHTS
    {
        /// <summary>
        /// Members from here up take codes 0, 1, 2 and so on in declared order, so a new right must
        /// be added at the end of this run, never in between, or stored codes change meaning.
        /// </summary>
        ACC_RESOURCE_ACCESS,
        ACC_SETUP,
        ACC_SPLIT,
        ACC_ACC_SETUP,
        ACC_SET_KBD,
        ACC_SET_PLAYER,
        ACC_BMK_ADD_DEL_BLOCKS,
        ACC_IMP_FMT,
        ACC_CLEAR_SND,
        ACC_SCH_ADD_DEL_BLOCKS,
        ACC_SCH_EDIT_BLOCKS,
        ACC_SCH_ADD_DEL_PH,
        ACC_DB_CREATE,
        ACC_DB_DELETE,
        ACC_DB_EDIT,
        ACC_DB_PREVIEW,
        ACC_EDITOR_SAVE_PRESETS,
        ACC_SEND_SCHEDULE,
        ACC_EDIT_JM,
        ACC_SCH_MUSIC_BLOCK_ACCESS,
        ACC_SCH_PROGRAM_BLOCK_ACCESS,
        ACC_SCH_COMMERCIAL_BLOCK_ACCESS,
        ACC_SCH_NEWS_BLOCK_ACCESS,
        ACC_SCH_UNTYPED_BLOCK_ACCESS,
        ACC_BMK_EDIT_PH,
        ACC_BMK_ADD_DEL_PH,
        ACC_EDIT_FILE_PROP,
        ACC_SCH_EDIT_PH,
        ACC_BMK_EDIT_BLOCKS,
        ACC_SKL_ADD_DEL_BLOCKS,
        ACC_SKL_EDIT_BLOCKS,
        ACC_SKL_ADD_DEL_PH,
        ACC_SKL_EDIT_PH,
        ACC_SKL_MUSIC_BLOCK_ACCESS,
        ACC_SKL_PROGRAM_BLOCK_ACCESS,
        ACC_SKL_COMMERCIAL_BLOCK_ACCESS,
        ACC_SKL_NEWS_BLOCK_ACCESS,
        ACC_SKL_UNTYPED_BLOCK_ACCESS,
        ACC_DB_SUBCAT,
        ACC_SCH_LOADSKEL,
        ACC_SCH_LOADTEXT,
        ACC_SCH_LOADBIN,
        ACC_DDB_ADMIN,
        ACC_SCH_SEL_SCHEDULE,
        ACC_EDIT_PROFILES,
        ACC_DB_VISIBLE,
        ACC_PODCAST_EDIT_PRESET,
        ACC_PODCAST_PUBLICATION,
        ACC_SCHEDULE_GRIDS_VIEW,
        ACC_SCHEDULE_GRIDS_EDIT,
        ACC_VISA_SET,
        ACC_NETWORK_GRIDS_VIEW,
        ACC_NETWORK_GRIDS_EDIT,
        ACC_SCH_EDIT_CROSSFADES,

        /// <summary>
        /// Media plan rights start at 10000, so this run and the one above never overlap;
        /// ACC_MP_EDIT_OWN_COVENANTEE is 10001.
        /// </summary>
        ACC_MP_MEDIAPLAN_BASE = 10000,

        // covenantees - props part
        ACC_MP_EDIT_OWN_COVENANTEE,                 // здесь и далее примечание - акк и/или мп свои и не свои редактирование
        /// <summary>
        /// Order in this run fixes codes too: inserting a member shifts every later media plan
        /// right by one.
        /// </summary>
        ACC_MP_EDIT_OTHER_COVENANTEE,               // здесь и далее примечание - акк и/или мп свои и не свои просмотр
        ACC_MP_LOOK_OTHER_COVENANTEE,
        // covenantees - props part

        // mediaplanmanagers part
        ACC_MP_EDIT_MANAGER_LIST,                   // 'Сбыт' - edit list of managers 
        // mediaplanmanagers part

        // media plan part
        ACC_MP_EDIT_OWN_MP,
        ACC_MP_LOOK_OTHER_MP,
        ACC_MP_EDIT_OTHER_MP,                       
        ACC_MP_EDIT_TRAFMAN_LAYOUT,
        // media plan part

        ACC_MP_GRID_MODE,                           //'Сетка' - grid mode

        // status part
        ACC_MP_EDIT_MP_STATUS,
        ACC_MP_CLOSE_DAY,
        // status part

        // covenantees - props part
        ACC_MP_EDIT_COVENANTEE_OWNER,
        // covenantees - props part

        ACC_MP_LINK_MP_2_FREQ,                      //'Радиочастота'
        ACC_MP_EDIT_TARIF_GRID,                     //'Тарифная сетка'
        ACC_MP_EDIT_PROPERTIES,
        ACC_MP_GENERATE_BILL_FORM,                  //'Выставить счет'
        ACC_MP_EDIT_PAYMENTS_LIST,                  //'Список платежей'
        ACC_MP_GENERATE_AIR_REPORT,                 //'В эфир'
        ACC_MP_GENERATE_REPORT,                     //'Отчет'
        ACC_MP_VIEW_USER_LOG,                       //Журнал действий
        ACC_MP_OPEN_DAY,                            //Открыть реестр на день

        // status part: transitions
        ACC_MP_STATUS_NEW,                          // edit media plan
        /// <summary>
        /// Status transition rights follow the plan workflow from new to closed.
        /// </summary>
        ACC_MP_STATUS_AGREED,                       // 'Статус | Согласован' //(Отдел продаж) 
        ACC_MP_STATUS_RESERVED,                     // 'Статус | Размещен' //(Регламентные работы)
        ACC_MP_STATUS_APPROVED,                     // 'Статус | Выставлен счет' //(Биллинг) 
        ACC_MP_STATUS_ON_AIR,                       // 'Статус | Выставлен счет' //(Трафик-менеджмент) 
        ACC_MP_STATUS_CLOSED,                       // 'Статус | Закрыт'. //(Трафик-менеджмент) -> all modes should be acauired
        /// <summary>
        /// Last status; appending after ACC_MP_BONUS_SPOT_PERMISSION keeps all earlier codes
        /// unchanged.
        /// </summary>
        ACC_MP_STATUS_BLOCKED,                      // закончен формат, вручную была вставлена структура вместо резерва

        // status part: mediaplan discount
        ACC_MP_DISCOUNT_LIMIT_PERMISSION,           // права на ввод допустимого значения процента скидки

        // status part: mediaplan max_bonus_spot_limit
        ACC_MP_MAX_BONUS_SPOT_LIMIT_PERMISSION,     // права на ввод максимально допустимого значения бонусных спотов

        // status part: mediaplan bonus_spot_limits
        ACC_MP_BONUS_SPOT_PERMISSION,               // права на доступ к бонусным спотам

        /// <summary>
        /// The media planner's names of the rights above (same codes), then the rights it checks
        /// that none of them covers.
        /// </summary>
        MP2PermissionsCovenanteeReadAndWriteAndDelete = ACC_MP_EDIT_OWN_COVENANTEE,
        MP2PermissionsCovenanteeReadAndWrite = ACC_MP_EDIT_OTHER_COVENANTEE,
        MP2PermissionsCovenanteeReadAll = ACC_MP_LOOK_OTHER_COVENANTEE,
        CONTROLL_USERS = ACC_MP_EDIT_MANAGER_LIST,
        MPS_EDIT_MEDIAPLAN = ACC_MP_EDIT_MANAGER_LIST,
        MPS_EDIT_MEDIAPLAN_OWN = ACC_MP_EDIT_OWN_MP,
        MediaPlan_CanEditOwnMediaPlans = ACC_MP_EDIT_OWN_MP,
        MediaPlanOwnerChange = ACC_MP_EDIT_OWN_MP,
        MediaPlan_CanReadOnlyAllMediaPlans = ACC_MP_LOOK_OTHER_MP,
        MediaPlan_CanReadingAllMediaPlans = ACC_MP_LOOK_OTHER_MP,
        MPS_EDIT_MEDIAPLAN_OTHERS = ACC_MP_EDIT_OTHER_MP,
        MediaPlan_CanEditAllMediaPlans = ACC_MP_EDIT_OTHER_MP,
        MediaPlanManagerChange = ACC_MP_EDIT_OTHER_MP,
        MediaPlanTrafficChange = ACC_MP_EDIT_TRAFMAN_LAYOUT,
        MP_TURNOVER_EDIT = ACC_MP_EDIT_TRAFMAN_LAYOUT,
        PLAN_EDIT_BONUS = ACC_MP_EDIT_TRAFMAN_LAYOUT,
        RIGHT_CONVENANTEE_MODIFYING = ACC_MP_EDIT_TRAFMAN_LAYOUT,
        ReadMediaplan = ACC_MP_GRID_MODE,
        MediaPlanChangeState = ACC_MP_EDIT_MP_STATUS,
        MP_COVENANTEE_CHANGE_OWNER = ACC_MP_EDIT_COVENANTEE_OWNER,
        MP_COVENANTEE_CHANGE_OWNER_ENABLED = ACC_MP_EDIT_COVENANTEE_OWNER,
        mp_rate_sheduling_owner_write = ACC_MP_EDIT_TARIF_GRID,
        BILLS_ACCESS = ACC_MP_GENERATE_BILL_FORM,
        RIGHT_IS_ADD_ACCOUNT = ACC_MP_GENERATE_BILL_FORM,
        Payment_Add = ACC_MP_EDIT_PAYMENTS_LIST,
        E_V201_REPORT_SYSTEM = ACC_MP_GENERATE_REPORT,
        E_V201_REPORT_SYSTEM_REPORTS_FOR_PERIOD = ACC_MP_GENERATE_REPORT,
        E_V201_REPORT_SYSTEM_REQUEST_ON_ACCOUNT = ACC_MP_GENERATE_REPORT,
        MediaPlanReserve = ACC_MP_STATUS_RESERVED,
        MediaPlanApprove = ACC_MP_STATUS_APPROVED,
        MediaPlanOnAir = ACC_MP_STATUS_ON_AIR,
        MediaPlanClose = ACC_MP_STATUS_CLOSED,
        MediaPlanBlock = ACC_MP_STATUS_BLOCKED,
        MPS_EDIT_DISCOUNTS_LIMIT = ACC_MP_DISCOUNT_LIMIT_PERMISSION,
        MPS_IGNORE_UPPER_BONUS_LIMIT = ACC_MP_MAX_BONUS_SPOT_LIMIT_PERMISSION,
        MPS_ADD_BONUS_SPOTS = ACC_MP_BONUS_SPOT_PERMISSION,
        TRAILER_BONUS = ACC_MP_BONUS_SPOT_PERMISSION,
        RIGHT_MANAGER_OPEN_BONUS_MEDIAPLANS = ACC_MP_BONUS_SPOT_PERMISSION,
        NONE = ACC_MP_BONUS_SPOT_PERMISSION + 1,    // no operation: a check of the object alone
        MP_ADMIN,                                   // administration of the media planner
        D3SS_CHCOMADMIN,                            // common settings of the commercial schedule
        FUNC_MOVE_DELETE_SPOT,                      // move and delete spots
        R_BLOCKSUBST,                               // block and unblock substitutions
        SCHEDULE_MANAGES_ADVERTISMENT_BLOCKS        // manage advertisement blocks of the schedule
    }

    /// <summary>
    /// Progress callback for long copies; total and done count work units, and userdata is passed
    /// back as given.
    /// </summary>
    public delegate bool CopyDelegate(long total, 
        long done, int milisec, string src_name, 
        string dst_name, IntPtr userdata);
}
