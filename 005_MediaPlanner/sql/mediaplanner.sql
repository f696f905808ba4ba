-- MediaPlanner's own tables (T-SQL, SQL Server). The host's tables it reads (ph, users, groups,
-- schedules, NETWORKS, grids, components, locked_objects, ...) come from the host's database.
CREATE TABLE mp_mediaplans (
    id int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(255) NOT NULL,
    begin_date datetime NOT NULL,
    end_date datetime NOT NULL,
    modify_date datetime NULL,
    status smallint NOT NULL,
    prev_status smallint NULL,
    covenantees_id int NULL,
    schedules_id int NULL,
    tariff_scales_id int NULL,
    users_id int NULL,
    cost money NULL,
    releasedCost money NULL,
    payment_way smallint NULL,
    reserv_term int NULL,
    reserv_from datetime NULL,
    type int NOT NULL DEFAULT 0,
    network_id int NULL,
    description nvarchar(max) NULL,
    settings varbinary(max) NULL,
    organization_id int NULL,
    preset_data varbinary(max) NULL
)
CREATE TABLE mp_mediaplan_scheds (id int IDENTITY(1,1) PRIMARY KEY, mediaplan_id int NOT NULL, schedule_id int NOT NULL)
CREATE TABLE mp_owners_mediaplans (id int IDENTITY(1,1) PRIMARY KEY, id_mediaplan int NOT NULL, id_user int NOT NULL)
CREATE TABLE mp_phonograms (
    id int IDENTITY(1,1) PRIMARY KEY,
    ph_id int NULL,
    mediaplan_id int NULL,
    covenantee_id int NULL,
    type smallint NOT NULL DEFAULT 0,
    plan_number smallint NOT NULL DEFAULT 0,
    plan_number_pos smallint NOT NULL DEFAULT 0,
    text nvarchar(max) NULL,
    duration int NULL,
    parent_id int NULL,
    placement_method int NULL,
    use_planned_duration bit NULL
)
CREATE TABLE mp_replacement (id int IDENTITY(1,1) PRIMARY KEY, schedule_id int NOT NULL, spot_id int NOT NULL, new_spot_id int NOT NULL, used bit NOT NULL DEFAULT 0)
CREATE TABLE mp_positions (
    id int IDENTITY(1,1) PRIMARY KEY,
    mediaplans_id int NOT NULL,
    users_id int NULL,
    date datetime NOT NULL,
    block_number smallint NOT NULL,
    plan_number smallint NOT NULL,
    first bit NOT NULL DEFAULT 0,
    release_date datetime NULL,
    released bit NULL,
    released_old bit NULL,
    version int NOT NULL DEFAULT 0,
    type int NOT NULL DEFAULT 0,
    position int NOT NULL DEFAULT 0,
    placementMethod int NOT NULL DEFAULT 0,
    is_bonus bit NOT NULL DEFAULT 0,
    grid_block_id int NULL
)
CREATE TABLE mp_position_replacement (
    id int IDENTITY(1,1) PRIMARY KEY,
    position_id int NOT NULL,
    schedules_id int NOT NULL,
    release_date datetime NULL,
    placementMethod int NOT NULL DEFAULT 0,
    released bit NULL,
    is_bonus bit NULL
)
CREATE TABLE mp_tariff_scales (
    id int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(255) NULL,
    begin_date datetime NOT NULL,
    end_date datetime NULL,
    type int NOT NULL DEFAULT 0,
    max_persent smallint NOT NULL DEFAULT 0,
    exchange int NOT NULL DEFAULT 100,
    network_id int NULL,
    schedules_id int NOT NULL DEFAULT 0,
    default_scale bit NOT NULL DEFAULT 0,
    max_bonus_spots nvarchar(50) NULL
)
CREATE TABLE mp_base_costs (
    id int IDENTITY(1,1) PRIMARY KEY,
    tariff_scales_id int NOT NULL,
    day smallint NULL,
    date datetime NULL,
    hour smallint NULL,
    cost money NULL,
    show_type int NULL,
    tariff_type smallint NULL,
    spot_duration int NULL
)
CREATE TABLE mp_step_tariffing_values (id int IDENTITY(1,1) PRIMARY KEY, tariff_scales_id int NOT NULL, min_spot_duration smallint NOT NULL, max_spot_duration smallint NOT NULL, ratio decimal(18,4) NOT NULL)
CREATE TABLE mp_discount_types (id int NOT NULL PRIMARY KEY, name nvarchar(255) NOT NULL, apply_method smallint NOT NULL)
INSERT INTO mp_discount_types (id, name, apply_method) VALUES (1, N'Свободное размещение', 1), (2, N'Первое место', 1), (3, N'Скидка за объём', 1), (4, N'Сезонная скидка', 1), (6, N'Второе место', 1), (7, N'Третье место', 1), (8, N'Последнее место', 1)
CREATE TABLE mp_discount_values (
    id int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(255) NULL,
    tariff_scales_id int NOT NULL,
    default_value smallint NULL,
    min_value smallint NULL,
    max_value smallint NULL,
    default_value_f float NULL,
    min_value_f float NULL,
    max_value_f float NULL,
    apply_method smallint NULL,
    apply_type smallint NULL,
    type_id int NULL,
    combination_type int NULL
)
CREATE TABLE mp_used_discounts (id int IDENTITY(1,1) PRIMARY KEY, mediaplans_id int NOT NULL, discount_values_id int NOT NULL, manager_value smallint NULL, manager_value_f float NULL)
CREATE TABLE mp_covenantees (
    id int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(255) NOT NULL,
    contacts nvarchar(max) NULL,
    users_id int NULL,
    insertionTime datetime NOT NULL DEFAULT GETDATE(),
    modificationTime datetime NULL,
    agency nvarchar(255) NULL
)
CREATE TABLE mp_organizations (id int IDENTITY(1,1) PRIMARY KEY, name nvarchar(255) NOT NULL, covenantees_id int NOT NULL)
CREATE TABLE mp_organization_attributes (id int IDENTITY(1,1) PRIMARY KEY, organization_id int NOT NULL, name nvarchar(255) NOT NULL, value nvarchar(max) NULL)
CREATE TABLE mp_accounts (
    id int IDENTITY(1,1) PRIMARY KEY,
    covenantee_id int NOT NULL,
    organization_id int NULL,
    number nvarchar(50) NULL,
    date datetime NULL,
    price money NULL,
    amount int NULL,
    barter bit NULL,
    edit_type int NOT NULL DEFAULT 0
)
CREATE TABLE mp_account_mediaplans (id int IDENTITY(1,1) PRIMARY KEY, account_id int NOT NULL, mediaplan_id int NULL)
CREATE TABLE mp_account_services (id int IDENTITY(1,1) PRIMARY KEY, account_id int NOT NULL, service_name nvarchar(255) NOT NULL, service_cost money NULL)
CREATE TABLE mp_payments (id int IDENTITY(1,1) PRIMARY KEY, account_id int NOT NULL, payment_date datetime NOT NULL, price money NOT NULL, order_number nvarchar(50) NULL, barter bit NULL)
CREATE TABLE mp_payment_types (id smallint IDENTITY(1,1) PRIMARY KEY, name nvarchar(255) NOT NULL, color int NULL)
CREATE TABLE mp_spot_types (id int IDENTITY(1,1) PRIMARY KEY, show_type int NOT NULL, name nvarchar(255) NOT NULL, system_type bit NOT NULL DEFAULT 0)
CREATE TABLE mp_closed_days (id int IDENTITY(1,1) PRIMARY KEY, network_id int NOT NULL, closed_day datetime NOT NULL, shedule_id int NOT NULL DEFAULT 0)
CREATE TABLE mp_settings (id int IDENTITY(1,1) PRIMARY KEY, name nvarchar(255) NOT NULL, enabled bit NOT NULL DEFAULT 1, value varbinary(max) NULL)
CREATE TABLE mp_reports (id int IDENTITY(1,1) PRIMARY KEY, type int NOT NULL, app_type int NOT NULL, is_used_app bit NOT NULL DEFAULT 0, xml nvarchar(max) NULL, xslt nvarchar(max) NULL, name nvarchar(255) NULL)
CREATE TABLE mp_running_app (mp_id uniqueidentifier NOT NULL, owner_name nvarchar(255) NULL, last_time_active datetime NOT NULL)
CREATE TABLE mp_sync_events (mp_id uniqueidentifier NOT NULL, event_type int NOT NULL, gen_evt_time datetime NOT NULL)
GO
-- The version of MediaPlanner's tables; the plug-in's start check wants 220 or later.
INSERT INTO components (name, veri) VALUES ('MediaPlannerComponent', 220)
